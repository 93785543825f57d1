/*
 * Raises a soldier's rank through the server. Execute only records the soldier id and sends a
 * "soldier.rankup" activity. On NetworkActivitySuccess, the token id, the next rank and its soft
 * currency and token costs are looked up from the soldier's progression; the costs are removed
 * from the player's items, the rank is written, stats are recomputed, progression is re-sorted and
 * soldierRankUpgraded is raised.
 */
using CyneTor.Type;
using CyneTor.Event;
using CyneTor.Model;
using CyneTor.Helper;
using RenleTia;
using Valmetec.Network;

namespace CyneTor.Controller
{
    public class UpgradeSoldierRankController : NetworkAbstractCommonController
    {
        ItemsModel _itemModel;
        SoldiersModel _soldiersModel;

        uint _soldierId;

        public UpgradeSoldierRankController()
            : base()
        {

        }

        public override void CreationComplete()
        {
            base.CreationComplete();
            _itemModel = GetModel<ItemsModel>();
            _soldiersModel = GetModel<SoldiersModel>();
        }

        public override void Execute()
        {
            SoldierEvent soldierEvent = GetEvent<SoldierEvent>();

            _soldierId = soldierEvent.soldierId;
            _params["reference"] = _soldierId;

            PushActivity(new Activity("soldier.rankup", _params, _networkCommonReponseModel, false));
        }

        override public void NetworkActivitySuccess()
        {
            base.NetworkActivitySuccess();

            SoldierProgression soldierData = _playerModel.soldierIdToSoldierProgression[_soldierId];

            uint tokenId = _itemModel.soldierIdToTokenId[soldierData.soldierId];
            // Rank and costs are read before soldierData.rank is overwritten below, so they come
            // from the progression as it was before this upgrade.
            int rank = _soldiersModel.GetNextRank(soldierData);
            int softCurrencyCost = _soldiersModel.GetNextRankCurrencyCost(soldierData).amount;
            int tokenCost = _soldiersModel.GetNextRankTokenCost(soldierData);

            _playerModel.RemoveItems(ItemIdHelper.SOFT_CURRENCY_ID, softCurrencyCost);
            _playerModel.RemoveItems(tokenId, tokenCost);

            soldierData.rank = rank;
            soldierData.UpdateStat(_playerModel.soldierIdToCalculatedStat[_soldierId], _soldiersModel.soldierConfigs[_soldierId]);
            _playerModel.SortSoldierProgression();

            _playerModel.soldierRankUpgraded.Execute(_soldierId);

            // Clearing the id, here after success and in Reset, leaves no soldier id behind for
            // the next execution.
            _soldierId = 0;
        }

        public override void Reset()
        {
            _soldierId = 0;
        }
    }
}
