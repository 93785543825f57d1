/*
 * Payload-less event whose ids cover the prepare and play network steps for missions and for
 * events.
 */
using Valmetec.Event;

namespace CyneTor.Event
{
    public class NetworkEvent : ValmetecEvent
    {
        public static readonly int MISSION_PREPARE = EventIdProvider.GetNextId("NetworkEvent.MISSION_PREPARE");
        public static readonly int MISSION_PLAY = EventIdProvider.GetNextId("NetworkEvent.MISSION_PREPARE");
        
        public static readonly int EVENT_PREPARE = EventIdProvider.GetNextId("NetworkEvent.EVENT_PREPARE");
        public static readonly int EVENT_PLAY = EventIdProvider.GetNextId("NetworkEvent.EVENT_PLAY");
        
        public NetworkEvent(int eventId) : base(eventId)
        {
        }
    }
}
