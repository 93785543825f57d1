/*
 * Event that starts or stops a sandbox scenario identified by a path string; the constructor
 * replaces the empty default with the caller's path.
 */
using Valmetec.Event;
using CyneTor.Enum;

namespace CyneTor.Event
{
    public class SandboxScenarioEvent : ValmetecEvent
    {
        public static readonly int START_SCENARIO = EventIdProvider.GetNextId("SandboxScenarioEvent.START_SCENARIO");
        public static readonly int STOP_SCENARIO = EventIdProvider.GetNextId("SandboxScenarioEvent.STOP_SCENARIO");
 
        public string path = string.Empty;
        
        public SandboxScenarioEvent(int eventId, string path) : base(eventId)
        {
            this.path = path;
        }
    }
}
