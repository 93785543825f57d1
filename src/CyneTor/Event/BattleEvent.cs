/*
 * Payload-less event for battle lifecycle ids. BattleTeamEvent derives from it to add a team name,
 * so both classes share these ids.
 */
using Valmetec.Event;

namespace CyneTor.Event
{
    public class BattleEvent : ValmetecEvent
    {
        /// <summary>
        /// Each id is fetched from EventIdProvider when the class's static fields initialize; C#
        /// runs these initializers in textual order.
        /// </summary>
        public static readonly int INITIALIZE_BATTLE = EventIdProvider.GetNextId("BattleEvent.INITIALIZE_BATTLE");

        public static readonly int TROOP_IS_DEAD = EventIdProvider.GetNextId("BattleEvent.TROOP_IS_DEAD");
        public static readonly int TROOP_READY = EventIdProvider.GetNextId("BattleEvent.TROOP_READY");
        public static readonly int TEAM_CLEANED = EventIdProvider.GetNextId("BattleEvent.TEAM_CLEANED");
        public static readonly int SAVE_SOLDIER_DATA = EventIdProvider.GetNextId("BattleEvent.SAVE_SOLDIER_DATA");
        public static readonly int CHANGE_BATTLE_STATE = EventIdProvider.GetNextId("BattleEvent.CHANGE_BATTLE_STATE");
        public static readonly int BATTLE_TIMED_OUT = EventIdProvider.GetNextId("BattleEvent.BATTLE_TIMED_OUT");
 
        public BattleEvent(int id) : base(id)
        {
        }
    }
}
