/*
 * Fills the event info popup with the current event's title, description and a merged list of
 * every item the event can award. RefreshAll is bound to the popup's refresh signal. It sets the
 * texts, points the shared currentMissionConfig at the event's first mission, and then rebuilds
 * the reward tiles. Rewards are gathered from the leaderboard, step and mission loot tables,
 * merged into one quantity range per item id, and shown as tiles under a layout object. Those
 * tiles are destroyed on the next refresh.
 */
using ZalroZa;
using RenleTia;
using Valmetec.View;
using ValmetecLang.Model;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Tool;
using CyneTor.Type;
using CyneTor.Widget;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace CyneTor.View
{
    public class EventInfoPopupView : AbstractView
    {
        [SerializeField] private CustomText _title;
        [SerializeField] private CustomText _description;
        [SerializeField] private ItemTileWidget _possibleRewardsPrefab;
        [SerializeField] private ControlledByViewPopup _popup;
        [SerializeField] private GameObject _possibleRewardsLayout;

        private LoadAssetService _loadAssetService;
        private ItemsModel _itemModel;
        private EventModel _eventModel;
        private LootTableModel _lootTableModel;

        /// <summary>
        /// These working lists are rebuilt on every refresh: the candidate loot table ids, one
        /// merged reward per item id, and the tiles currently on screen.
        /// </summary>
        private List<uint> _possibleLootTableIds = new List<uint>();
        private List<LootReward> _possibleRewards = new List<LootReward>();
        private List<ItemTileWidget> _possibleRewardsTiles = new List<ItemTileWidget>();

        public override void Initialize()
        {
            _loadAssetService = GetService<LoadAssetService>();

            _itemModel = WaitModel<ItemsModel>();
            _eventModel = WaitModel<EventModel>();
            _lootTableModel = GetModel<LootTableModel>();

            WaitModel<LangModel>();
        }

        public override void InitializationComplete()
        {
            _popup.onRefresh.Bind(RefreshAll);
        }

        public void RefreshAll()
        {
            _title.text = _eventModel.currentConfig.inGameTitle.ToUpper();
            _description.text = _eventModel.currentConfig.inGameDescription.ToUpper();

            // This writes into the shared event model, not only into this view. The event's
            // missionIds must hold at least one id.
            _eventModel.currentMissionConfig = _eventModel.idToMissionConfig[_eventModel.currentConfig.missionIds[0]];

            //Pour chaque lootReward, on ajoute le lootId dans la liste
            RefreshPossibleRewardList();
        }

        private void RefreshPossibleRewardList()
        {
            // On détruit les reward qui sont affichés actuellement
            foreach(ItemTileWidget tile in _possibleRewardsTiles)
            {
                // Old tiles are destroyed before the lists are cleared, so no earlier instance
                // stays under the layout when the new set is built.
                Destroy(tile.gameObject);
            }

            _possibleLootTableIds.Clear();
            _possibleRewards.Clear();
            _possibleRewardsTiles.Clear();


            //On récupère les lootTableIds possible dans les récompenses classemnets
            for (int i = 0; i < _eventModel.currentConfig.eventLeaderboardRewardConfigs.Count; i++)
            {
                // Table ids are collected in the order leaderboard, step, then mission rewards. A
                // table id that appears in several places is added more than once, which is
                // harmless because merging with min and max gives the same result.
                _possibleLootTableIds.Add(_eventModel.currentConfig.eventLeaderboardRewardConfigs[i].rewardId);
            }

            //On récupère les lootTableIds possible dans les récompenses étapes
            for (int i = 0; i < _eventModel.currentConfig.eventStepRewardConfigs.Count; i++)
            {
                _possibleLootTableIds.Add(_eventModel.currentConfig.eventStepRewardConfigs[i].rewardId);
            }

            //On récupère les lootTableIds possible dans les récompenses mission
            for (int i = 0; i < _eventModel.currentConfig.missionIds.Count; i++)
            {
                _possibleLootTableIds.Add(_eventModel.idToMissionConfig[_eventModel.currentConfig.missionIds[i]].rewardId);
            }

            // On récupère le lootTable correspondant et on loot
            for (int i = 0; i < _possibleLootTableIds.Count; i++)
            {
                // Each entry of each table is compared by item id against the rewards merged so
                // far. Every collected id must be a key of lootTableIdToLootTable.
                for(int j = 0; j < _lootTableModel.lootTableIdToLootTable[_possibleLootTableIds[i]].singleLootRewards.Count; j++)
                {
                    bool itemAlreadyInside = false;
                    for(int k = 0; k < _possibleRewards.Count; k++)
                    {
                        // Merging widens the quantity range. For example, an item offered as 10–20
                        // in one table and 5–15 in another ends up as 5–20. Because
                        // _possibleRewards holds one entry per item id, at most one k matches.
                        if(_possibleRewards[k].itemId == _lootTableModel.lootTableIdToLootTable[_possibleLootTableIds[i]].singleLootRewards[j].itemId)
                        {
                            _possibleRewards[k].minQuantity = Math.Min(_possibleRewards[k].minQuantity, _lootTableModel.lootTableIdToLootTable[_possibleLootTableIds[i]].singleLootRewards[j].minQuantity);
                            _possibleRewards[k].maxQuantity = Math.Max(_possibleRewards[k].maxQuantity, _lootTableModel.lootTableIdToLootTable[_possibleLootTableIds[i]].singleLootRewards[j].maxQuantity);
                            itemAlreadyInside = true;
                        }
                    }
                    if(!itemAlreadyInside)
                    {
                        // The first sighting of an item adds LootReward.Clone of the table entry.
                        // Later matches write their min and max to that entry in _possibleRewards.
                        _possibleRewards.Add(LootReward.Clone(_lootTableModel.lootTableIdToLootTable[_possibleLootTableIds[i]].singleLootRewards[j]));
                    }
                }
            }
            
            //Pour chacun on affiche la tile correspondante
            for (int i = 0; i < _possibleRewards.Count; i++)
            {
                _possibleRewardsTiles.Add(Instantiate(_possibleRewardsPrefab));
                _possibleRewardsTiles[i].transform.SetParent(_possibleRewardsLayout.transform);
                StringBuilder sb = new StringBuilder();
                sb.Append(_possibleRewards[i].minQuantity);
                // The label is just the minimum when both ends match (for example "10"), and "min
                // - max" otherwise (for example "5 - 20").
                if(_possibleRewards[i].minQuantity != _possibleRewards[i].maxQuantity)
                {
                    sb.Append(" - " + _possibleRewards[i].maxQuantity);
                }
                // The sprite is loaded from the UI asset bundle using the item's iconPath. The
                // item id must be a key of itemIdToItemConfig.
                _possibleRewardsTiles[i].SetItemTile(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemModel.itemIdToItemConfig[_possibleRewards[i].itemId].iconPath, ZalroZa.AssetType.SPRITE) as Sprite, sb.ToString(), _possibleRewards[i].itemId);
            }
        }
    }
}
