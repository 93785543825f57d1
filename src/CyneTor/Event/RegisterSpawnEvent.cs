/*
 * Event that links an agent id to a spawn index under REGISTER_SPAWN. The constructor always
 * overwrites the -1 field default with the passed index.
 */
using Valmetec.Event;

namespace CyneTor.Event
{
    public class RegisterSpawnEvent : ValmetecEvent
    {
        public static readonly int REGISTER_SPAWN = EventIdProvider.GetNextId("RegisterSpawnEvent.REGISTER_SPAWN");
        
        public uint agentId;
        public int spawnIndex = -1;

        public RegisterSpawnEvent(int eventId, uint agentId, int spawnIndex) : base(eventId)
        {
            this.agentId    = agentId;
            this.spawnIndex = spawnIndex;
        }
    }
}
