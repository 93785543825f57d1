/*
 * Works like the collection screen filter, but writes the pick-team filter fields and re-sorts
 * pickTeamSortedSoldierIds with the pick-team sorting type.
 */
namespace CyneTor.Controller
{
    using Event;
    using Helper;
    using Model;

    public class FilterSoldierPickTeamController : AbstractSortFilterController
    {
        public FilterSoldierPickTeamController() : base()
        {
        }

        public override void Execute()
        {
            FilterPlayerSoldiersEvent filterPlayerSoldiersEvent = GetEvent<FilterPlayerSoldiersEvent>();
            _playerModel.soldierPickTeamFilterLayerIds = filterPlayerSoldiersEvent.layerIds;
            _playerModel.soldierPickTeamFilterLock = filterPlayerSoldiersEvent.filterLock;
            // The filter settings and the sorting both use the pick-team fields, so the collection
            // screen's settings are left unchanged.
            FilterSoldierHelper.UpdatePlayerSoldiersSorting(filterPlayerSoldiersEvent.layerIds, ref _playerModel.pickTeamSortedSoldierIds, filterPlayerSoldiersEvent.filterLock, _playerModel.soldierPickTeamSortingType, _soldiersModel, _playerModel);
        }
    }
}
