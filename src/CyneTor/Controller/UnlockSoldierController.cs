/*
 * Unlocks a soldier through the server. Execute takes the soldier id from a SoldierEvent and, from
 * the soldier's current progression, works out the token item id, the next rank and its soft
 * currency and token costs, caching them in fields before sending a "soldier.unlock" activity.
 * NetworkActivitySuccess then removes those cached costs, writes the rank, marks the soldier
 * unlocked, recomputes stats, adds it to unlockedSoldiers, re-sorts and raises soldierUnlocked.
 */
using System;
using CyneTor.Type;
using CyneTor.Event;
using CyneTor.Model;
using CyneTor.Helper;
using RenleTia;
using Valmetec.Network;

namespace CyneTor.Controller
{
    public class UnlockSoldierController : NetworkAbstractCommonController
    {
        SoldiersModel _soldiersModel;
        ItemsModel _itemModel;

        uint _soldierId;
        uint _tokenId;
        int _tokenCost;
        int _softCurrencyCost;
        int _rank;

        public UnlockSoldierController()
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

            SoldierProgression soldierData = _playerModel.soldierIdToSoldierProgression[_soldierId];
            SoldierConfig soldierConfig = _soldiersModel.soldierConfigs[_soldierId];
            TierConfig tier = _soldiersModel.tierIdToTierConfig[soldierConfig.tierId];

            // Costs are computed here, before the request, from the progression as it stood before
            // unlocking; success spends exactly these values.
            _tokenId = _itemModel.soldierIdToTokenId[soldierData.soldierId];
            _rank = _soldiersModel.GetNextRank(soldierData);
            _softCurrencyCost = _soldiersModel.GetNextRankCurrencyCost(soldierData).amount;
            _tokenCost = _soldiersModel.GetNextRankTokenCost(soldierData);

            _params["reference"] = _soldierId;

            PushActivity(new Activity("soldier.unlock", _params, _networkCommonReponseModel, false));
        }

        override public void NetworkActivitySuccess()
        {
            base.NetworkActivitySuccess();

            SoldierProgression soldierData = _playerModel.soldierIdToSoldierProgression[_soldierId];

            _playerModel.RemoveItems(ItemIdHelper.SOFT_CURRENCY_ID, _softCurrencyCost);
            _playerModel.RemoveItems(_tokenId, _tokenCost);

            soldierData.rank = _rank;
            soldierData.unlocked = true;
            soldierData.UpdateStat(_playerModel.soldierIdToCalculatedStat[_soldierId], _soldiersModel.soldierConfigs[_soldierId]);
            _playerModel.unlockedSoldiers.Add(soldierData);
            _playerModel.SortSoldierProgression();

            // An unlocked soldier leaves newUnlockableSoldierIds; the Contains check turns an id
            // that was never in the collection into a no-op.
            if (_playerModel.newUnlockableSoldierIds.Contains(_soldierId))
            {
                _playerModel.newUnlockableSoldierIds.Remove(_soldierId);
            }

            _playerModel.soldierUnlocked.Execute(soldierData.soldierId);
        }

        /// <summary>
        /// Zeroes the cached ids and costs; Reset calls it.
        /// </summary>
        public void ClearData()
        {
            _soldierId = 0;
            _tokenId = 0;
            _tokenCost = 0;
            _softCurrencyCost = 0;
            _rank = 0;
        }

        public override void Reset()
        {
            ClearData();
        }
    }
}
