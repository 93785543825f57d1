/*
 * Event that hands an AbstractBattleState instance to listeners under CHANGE_STATE; the
 * constructor takes the id and the state together.
 */
using Valmetec.Event;
using CyneTor.Type;

namespace CyneTor.Event
{
    public class BattleStateEvent : ValmetecEvent
    {
        public static readonly int CHANGE_STATE = EventIdProvider.GetNextId("BattleStateEvent.CHANGE_STATE");

        public AbstractBattleState state;

        public BattleStateEvent(int eventId, AbstractBattleState state) : base(eventId)
        {
            this.state = state;
        }
    }
}
