/*
 * Payload-less event; the id alone tells listeners whether the application paused, a pause is
 * requested, or an event is given up or paused.
 */
using Valmetec.Event;

namespace CyneTor.Event
{
    public class GamePauseEvent : ValmetecEvent
    {
        public static readonly int APPLICATION_PAUSED = EventIdProvider.GetNextId("GamePauseEvent.APPLICATION_PAUSED");
        public static readonly int PAUSE_APPLICATION = EventIdProvider.GetNextId("GamePauseEvent.PAUSE_APPLICATION");

        public static readonly int GIVE_UP_EVENT = EventIdProvider.GetNextId("GamePauseEvent.GIVE_UP_EVENT");
        public static readonly int PAUSE_EVENT = EventIdProvider.GetNextId("GamePauseEvent.PAUSE_EVENT");
        
        public GamePauseEvent(int eventId) : base(eventId)
        {
        }
    }
}
