/*
 * Stores the collection screen's filter layers and lock flag from the event on the player model,
 * then re-sorts the player's soldier ids with them.
 */
namespace CyneTor.Controller
{
    using Event;
    using Helper;
    using Model;

    public class FilterPlayerSoldierCollectionController : AbstractSortFilterController
    {
        public FilterPlayerSoldierCollectionController() : base()
        {
        }

        public override void Execute()
        {
            FilterPlayerSoldiersEvent filterPlayerSoldiersEvent = GetEvent<FilterPlayerSoldiersEvent>();
            _playerModel.soldierCollectionFilterLayerIds = filterPlayerSoldiersEvent.layerIds;
            _playerModel.soldierCollectionFilterLock = filterPlayerSoldiersEvent.filterLock;
            // sortedSoldierIds is passed by ref, so the helper may replace the list itself and not
            // only its contents.
            FilterSoldierHelper.UpdatePlayerSoldiersSorting(filterPlayerSoldiersEvent.layerIds, ref _playerModel.sortedSoldierIds, filterPlayerSoldiersEvent.filterLock, _playerModel.soldierCollectionSortingType, _soldiersModel, _playerModel);
        }
    }
}
