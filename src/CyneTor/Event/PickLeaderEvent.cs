/*
 * Event reporting the chosen leader's soldier id for a given game mode; the constructor takes the
 * mode before the id.
 */
using Valmetec.Event;
using CyneTor.Enum;

namespace CyneTor.Event
{
    public class PickLeaderEvent : ValmetecEvent
    {
        public static readonly int PICK_LEADER = EventIdProvider.GetNextId("PickLeaderEvent.PICK_LEADER");
        
        public uint         leaderSoldierId;
        public GameModeEnum gameModeEnum;
        
        public PickLeaderEvent(int eventId, GameModeEnum gameModeEnum, uint leaderSoldierId) : base(eventId)
        {
            this.gameModeEnum    = gameModeEnum;
            this.leaderSoldierId = leaderSoldierId;
        }
    }
}
