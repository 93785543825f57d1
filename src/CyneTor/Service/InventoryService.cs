/*
 * Watches the player's item stock and signals when a locked soldier first gains enough tokens to
 * be unlocked. Start fetches the models, ModelsReady binds the quantity-change handler, and
 * Destroy unbinds it. The handler compares the token count before and after each gain with the
 * first-rank requirement of the soldier's tier.
 */
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Type;
using CyneTor.Type.Enum;
using RenleTia;
using Valmetec.Service;
using UnityEngine;
using CyneTor.Writer;

namespace CyneTor.Service
{
    public class InventoryService : AbstractService
    {
        private PlayerModel _playerModel;
        private SoldiersModel _soldiersModel;
        private ItemsModel _itemsModel;

        public InventoryService()
        {
        }

        public override void Start()
        {
            _soldiersModel = WaitModel<SoldiersModel>();
            _playerModel = WaitModel<PlayerModel>();
            _itemsModel = this.GetModel<ItemsModel>();
        }

        public override void ModelsReady()
        {
            _playerModel.itemStock.itemQuantitiesChanged.Bind(ItemQuantitiesChangedHandler);
        }


        /// <summary>
        /// Fires soldierAvailable only when a gain crosses the threshold upward. fromAmount is the
        /// quantity read now, and toAmount is that quantity minus the gain. Example: with 10 tokens
        /// needed and 8 held, a gain of 3 gives 11 and 8, so it fires; a further gain of 2 gives 13
        /// and 11, so it does not.
        /// </summary>
        private void ItemQuantitiesChangedHandler(uint itemId, int amount)
        {
            ItemConfig item = _itemsModel.itemIdToItemConfig[itemId];
            if (amount > 0 && item.type == ItemTypeEnum.SOLDIER_TOKEN)
            {
                TokenItemConfig tokenItem = (TokenItemConfig) item;
                if (!_playerModel.soldierIdToSoldierProgression[tokenItem.soldierId].unlocked)
                {
                    SoldierConfig soldier = _soldiersModel.soldierConfigs[tokenItem.soldierId];
                    int fromAmount = _playerModel.itemStock.GetQuantity(itemId);
                    int toAmount = fromAmount - amount;
                    TierConfig tier = _soldiersModel.tierIdToTierConfig[soldier.tierId];
                    int tokenNeeded1stRank = tier.tokens[tier.startRank];

                    if (toAmount < tokenNeeded1stRank && fromAmount >= tokenNeeded1stRank)
                    {
                        _playerModel.soldierAvailable.Execute(tokenItem.soldierId);
                    }
                }
            }
        }

        public override void Destroy()
        {
            // The null and HasCallback checks let this run even if Start never set the model or
            // ModelsReady never bound the handler.
            if (_playerModel != null && _playerModel.itemStock.itemQuantitiesChanged.HasCallback(ItemQuantitiesChangedHandler))
            {
                _playerModel.itemStock.itemQuantitiesChanged.Unbind(ItemQuantitiesChangedHandler);
            }
        }

        public override void Update()
        {
        }

    }
}
