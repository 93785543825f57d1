/*
 * Decides whether soldiers can be upgraded by testing a bitmask of upgrade kinds against each
 * soldier's progression, item stock and configs. It also keeps a list of soldier ids reported as
 * newly available. IsSoldierUpgradable is the core test and returns true at the first kind that
 * passes. AreSoldiersUpgradable stops at the first soldier that passes, and
 * GetUnlockableSoldierIds collects locked soldiers that can afford their next rank.
 */
using System.Collections.Generic;

using Valmetec.Service;

using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Type;

namespace CyneTor.Service
{
    public class CheckSoldierUpgradeService : AbstractService
    {
        private PlayerModel _playerModel;
        private ItemsModel _itemsModel;
        private SoldiersModel _soldiersModel;
        private ConstantModel _constantModel;

        /// <summary>
        /// The flag values 1, 2, 4 and 8 combine into masks. ALL equals 13 and leaves out LEVEL, so
        /// level checks run only when that bit is passed explicitly.
        /// </summary>
        public enum UPGRADE_TYPE
        {
            RANK = 1 << 0,
            LEVEL = 1 << 1,
            GEAR = 1 << 2,
            WEAPON = 1 << 3,
            ALL = RANK | GEAR | WEAPON
        }

        public override void Start()
        {
            updateMode = ServiceUpdateMode.NONE;

            _playerModel = GetModel<PlayerModel>();
            _itemsModel = GetModel<ItemsModel>();
            _soldiersModel = GetModel<SoldiersModel>();
            _constantModel = GetModel<ConstantModel>();

            _playerModel.soldierAvailable.Bind(NewSoldierAvailableHandler);
        }

        private void NewSoldierAvailableHandler(uint soldierId)
        {
            // Ids are appended on every notification, with no duplicate check.
            _playerModel.newUnlockableSoldierIds.Add(soldierId);
        }

        public uint GetFirstUnlockableSoldierId()
        {
            // An empty list yields 0, which stands for no id.
            return _playerModel.newUnlockableSoldierIds.Count > 0 ? _playerModel.newUnlockableSoldierIds[0] : 0;
        }

        public List<uint> GetUnlockableSoldierIds()
        {
            List<uint> unlockableSoldierIds = new List<uint>();
            int soldierConfigsCount = _soldiersModel.soldierConfigs.Count;

            foreach (uint soldierId in _playerModel.soldierIdToSoldierProgression.Keys)
            {
                SoldierProgression progression = _playerModel.soldierIdToSoldierProgression[soldierId];

                if (!progression.unlocked && IsSoldierUpgradable(soldierId, (int)UPGRADE_TYPE.RANK))
                {
                    unlockableSoldierIds.Add(soldierId);
                }
            }

            return unlockableSoldierIds;
        }

        public bool AreSoldiersUpgradable(int upgradeMask = (int)UPGRADE_TYPE.ALL)
        {
            bool areUpgradable = false;

            int allSoldiersCount = this._playerModel.allSoldiers.Count;

            for (int i = 0; i < allSoldiersCount; ++i)
            {
                if (IsSoldierUpgradable(this._playerModel.allSoldiers[i].soldierId, upgradeMask))
                {
                    areUpgradable = true;
                    break;
                }
            }

            return areUpgradable;
        }

        public bool IsSoldierUpgradable(uint soldierId, int upgradeMask)
        {
            // The dictionary indexer throws if soldierId has no progression entry, so only known
            // ids may be passed.
            SoldierProgression soldierProgression = _playerModel.soldierIdToSoldierProgression[soldierId];

            if ((upgradeMask & (int)UPGRADE_TYPE.RANK) != 0)
            {
                int tokenStock = _playerModel.GetItemQuantity(_itemsModel.soldierIdToTokenId[soldierProgression.soldierId]);
                int tokenCostForNextRank = _soldiersModel.GetNextRankTokenCost(soldierProgression);

                // A rank upgrade needs a rank below the SOLDIER_RANK_MAX constant, a positive next
                // cost and enough tokens. For example, rank 2 with a maximum of 5, a cost of 10
                // and 12 tokens passes, while 9 tokens or a cost of 0 fails.
                if (soldierProgression.rank < _constantModel.idToConstant[ConstantIdHelper.SOLDIER_RANK_MAX] && tokenCostForNextRank > 0 && tokenStock >= tokenCostForNextRank)
                {
                    return true;
                }
            }

            if ((upgradeMask & (int)UPGRADE_TYPE.LEVEL) != 0)
            {
                if (soldierProgression.soldierLevel < _playerModel.playerLevel)
                {
                    return true;
                }
            }

            if ((upgradeMask & (int)UPGRADE_TYPE.GEAR) != 0)
            {
                if (soldierProgression.CanUpgradeModLevel())
                {
                    return true;
                }

                for (int i = 0; i < SoldiersModel.MOD_SLOT_COUNT; ++i)
                {
                    SoldierConfig config = _soldiersModel.GetSoldierConfigById(soldierId);
                    // Reads slot i of the configuration for the soldier's current gear level, and
                    // the config is fetched again on each pass.
                    uint gearId = config.soldierModLevelToSoldierModSlotConfig[soldierProgression.gearLevel][i].gearItemId;

                    // Slot i is free when bit i of slotEquipped is clear; for example,
                    // slotEquipped 5 (binary 101) leaves slot 1 open. A free slot passes if its
                    // gear item is in stock and the soldier level meets the slot's required level.
                    if ((soldierProgression.slotEquipped & (1 << i)) == 0 && _playerModel.GetItemQuantity(gearId) > 0 && soldierProgression.soldierLevel >= config.soldierModLevelToSoldierModSlotConfig[soldierProgression.gearLevel][i].levelRequired)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public override void Update()
        {
        }

        public override void Destroy()
        {
        }
    }
}
