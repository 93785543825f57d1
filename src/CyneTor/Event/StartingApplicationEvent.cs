/*
 * Event that wraps another IEvent so it can be enqueued or dequeued as a startup event. The
 * wrapped event is kept as a reference and not dispatched here.
 */
using Valmetec.Event;

namespace CyneTor.Event
{
    public class StartingApplicationEvent : ValmetecEvent
    {
        public static readonly int ENQUEUE_START_EVENT = EventIdProvider.GetNextId("StartingApplicationEvent.ENQUEUE_START_EVENT");
        public static readonly int DEQUEUE_START_EVENT = EventIdProvider.GetNextId("StartingApplicationEvent.DEQUEUE_START_EVENT");

        public IEvent registeredEvent;
        
        public StartingApplicationEvent(int eventId, IEvent registeredEvent) : base(eventId)
        {
            this.registeredEvent = registeredEvent;
        }
    }
}
