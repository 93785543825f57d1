/*
 * Event that asks for a soldier list to be sorted by a SoldierSortingEnum criterion. The id
 * chooses between the team-pick list and the collection list.
 */
using Valmetec.Event;
using CyneTor.Enum;

namespace CyneTor.Event
{
    public class SortPlayerSoldiersEvent : ValmetecEvent
    {
        public static readonly int SORT_PICK_TEAM = EventIdProvider.GetNextId("SortPlayerSoldiersEvent.SORT_PICK_TEAM");
        public static readonly int SORT_COLLECTION = EventIdProvider.GetNextId("SortPlayerSoldiersEvent.SORT_COLLECTION");

        public SoldierSortingEnum soldierSortingEnum;
        
        public SortPlayerSoldiersEvent(int eventId, SoldierSortingEnum soldierSortingEnum) : base(eventId)
        {
            this.soldierSortingEnum = soldierSortingEnum;
        }
    }
}
