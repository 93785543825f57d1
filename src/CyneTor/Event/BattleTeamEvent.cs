/*
 * Adds a read-only team name to BattleEvent; the constructor replaces the empty-string default
 * with whatever the caller passes.
 */
using Valmetec.Event;

namespace CyneTor.Event
{
    public class BattleTeamEvent : BattleEvent
    {
        private string _team = string.Empty;
        
        public BattleTeamEvent(int id, string team) : base(id)
        {
            _team = team;
        }

        public string team { get { return _team; } }
    }
}
