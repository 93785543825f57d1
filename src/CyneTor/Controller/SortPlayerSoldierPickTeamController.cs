/*
 * Pick-team counterpart of the collection sort: it stores the chosen sort type and lets
 * FilterSoldierHelper rewrite pickTeamSortedSoldierIds by ref using the pick-team filter layers
 * and lock. Unlike the collection sort, it neither refreshes unlockable soldier ids nor calls
 * SortSoldierProgression.
 */
using CyneTor.Type.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using Json.Parser;
using Fentanor;
using Valmetec;
using RenleTia;

namespace CyneTor.Controller
{
    public class SortPlayerSoldierPickTeamController : AbstractSortFilterController
    {
        public SortPlayerSoldierPickTeamController()
            : base()
        {

        }

        override public void Execute()
        {
            SortPlayerSoldiersEvent sortEvent = GetEvent<SortPlayerSoldiersEvent>();

            _playerModel.soldierPickTeamSortingType = sortEvent.soldierSortingEnum;

            FilterSoldierHelper.UpdatePlayerSoldiersSorting(
                _playerModel.soldierPickTeamFilterLayerIds,
                ref _playerModel.pickTeamSortedSoldierIds,
                _playerModel.soldierPickTeamFilterLock,
                sortEvent.soldierSortingEnum,
                _soldiersModel,
                _playerModel
            );
        }
    }
}
