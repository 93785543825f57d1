/*
 * Event that starts application-state setup, carrying the state to enter first; the constructor
 * requires that state.
 */
using Valmetec.Event;
using CyneTor.Type.Enum;

namespace CyneTor.Event
{
    public class InitializeApplicationStatesEvent : ValmetecEvent
    {
        public static readonly int INIT_APPLICATION_STATES = EventIdProvider.GetNextId("InitializationEvent.INIT_APPLICATION_STATES");
        
        public ApplicationStateEnum firstState;
        
        public InitializeApplicationStatesEvent(int eventId, ApplicationStateEnum firstState) : base(eventId)
        {
            this.firstState = firstState;
        }
    }
}
