/*
 * Re-sorts the player's soldier collection when a SortPlayerSoldiersEvent arrives. Execute records
 * the chosen sort type on the PlayerModel, refreshes the unlockable soldier ids from
 * CheckSoldierUpgradeService, re-sorts soldier progression, then has FilterSoldierHelper rewrite
 * sortedSoldierIds in place using the collection's filter layers and lock. _playerModel and
 * _soldiersModel are inherited from AbstractSortFilterController.
 */
using CyneTor.Type.Enum;
using CyneTor.Model;
using CyneTor.Event;
using CyneTor.Service;
using CyneTor.Helper;
using Json.Parser;
using Fentanor;
using Valmetec;
using RenleTia;

namespace CyneTor.Controller
{
    public class SortPlayerSoldierCollectionController : AbstractSortFilterController
    {
        CheckSoldierUpgradeService _checkSoldierUpgradeService;

        public SortPlayerSoldierCollectionController()
            : base()
        {

        }

        public override void CreationComplete()
        {
            // Runs the base class setup before the service is fetched.
            base.CreationComplete();
            _checkSoldierUpgradeService = GetService<CheckSoldierUpgradeService>();
        }

        public override void Execute()
        {
            SortPlayerSoldiersEvent sortEvent = GetEvent<SortPlayerSoldiersEvent>();

            _playerModel.soldierCollectionSortingType = sortEvent.soldierSortingEnum;

            _playerModel.unlockableSoldierIds = _checkSoldierUpgradeService.GetUnlockableSoldierIds();

            _playerModel.SortSoldierProgression();

            FilterSoldierHelper.UpdatePlayerSoldiersSorting(
                _playerModel.soldierCollectionFilterLayerIds,
                ref _playerModel.sortedSoldierIds,
                _playerModel.soldierCollectionFilterLock,
                sortEvent.soldierSortingEnum,
                _soldiersModel,
                _playerModel
            );
        }
    }
}
