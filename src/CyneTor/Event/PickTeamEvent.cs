/*
 * Event reporting the selected soldier ids for a game mode. The list is stored by reference, so
 * later changes the caller makes to it are visible through this event.
 */
using System.Collections.Generic;
using Valmetec.Event;
using CyneTor.Enum;

namespace CyneTor.Event
{
    public class PickTeamEvent : ValmetecEvent
    {
        public static readonly int PICK_TEAM = EventIdProvider.GetNextId("PickTeamEvent.PICK_TEAM");
        
        public List<uint>   selectedSoldierIds;
        public GameModeEnum gameModeEnum;
        
        public PickTeamEvent(int eventId, GameModeEnum gameModeEnum, List<uint> selectedSoldierIds) : base(eventId)
        {
            this.gameModeEnum = gameModeEnum;
            this.selectedSoldierIds = selectedSoldierIds;
        }
    }
}
