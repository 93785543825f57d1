/*
 * Shows where the last searched item can be obtained, on a screen split into tabs. Initialize
 * fetches services and models, builds the three tabs with only the missions tab unlocked, and
 * initializes every tile pool. InitializationComplete binds tab switches, item quantity changes
 * and application state changes, then applies the current state at once. Entering the find-item
 * state shows the root, fills the header from the searched item's config and switches to the
 * missions tab, whose handler rebuilds that tab's tiles. Each refresh fills pooled tiles by index
 * and then passes the number used to EndOfRefresh, while _currentTabOpen lets quantity changes and
 * purchases rebuild the same tab.
 */
using Jalratix;
using ValmetecHistory.Event;
using ValmetecHistory.Model;
using ValmetecLang.Service;
using ZalroZa;
using RenleTia;
using Valmetec.Event;
using Valmetec.View;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Tool;
using CyneTor.Type;
using CyneTor.Widget;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using CyneTor.Type.Enum;

namespace CyneTor.View
{
    public class FindItemView : AbstractView
    {
        #region FIELDS
        #region FIELDS_GENERIC

        /// <summary>
        /// Active only while the application state is FIND_ITEM and hidden in every other state.
        /// </summary>
        [SerializeField] private GameObject _root = default;
        /// <summary>
        /// Toggled by the store and gacha refreshes, which show it when they produce zero tiles.
        /// </summary>
        [SerializeField] private GameObject _noResultsFeedback = default;
        [SerializeField] private TabPanelWidget _tabWidget = default;

        [SerializeField] private Image _itemImage = default;
        [SerializeField] private CustomText _itemName = default;
        
        /// <summary>
        /// Its content is swapped to the active tab's content on each tab switch.
        /// </summary>
        [SerializeField] private ScrollRect _scrollRect = default;
        #endregion

        #region FIELDS_MISS
        [Header("Missions")]
        [SerializeField] private PVEFindItemTilePoolWidget _PVETilePool = default;

        [SerializeField] private ObjectiveFindItemTilePoolWidget _objectiveTilePool = default;
        [SerializeField] private EventTilePoolWidget _eventTilePool = default;

        /// <summary>
        /// Receives the tiles of missions the player has not unlocked, while _PVETilePool receives
        /// the unlocked ones, and each pool is indexed from zero.
        /// </summary>
        [SerializeField] private PVEFindItemTilePoolWidget _lockedPVETilePool = default;
        #endregion

        #region FIELDS_STORE
        [Header("Store")]
        [SerializeField] private StorePoolWidget _storeTilePool = default;
        #endregion

        /// <summary>
        /// Last tab passed to RefreshTab, which OnItemQuantitiesChanged and OnBuyDirectly reuse to
        /// rebuild the same tab.
        /// </summary>
        private int _currentTabOpen = 0;

        /// <summary>
        /// These hold the tile being filled in the current refresh loop and are reassigned for
        /// every tile.
        /// </summary>
        private StoreTileWidget _storeTileInModification = default;
        private FindItemPVETileWidget _PVETileInModification = default;
        private FindItemObjectiveTileWidget _objectiveTileInModification = default;
        private EventChoiceTileWidget _eventTileInModification = default;

        private LangService _langService = default;
        private LoadAssetService _loadAssetService = default;
        private BlurService _blurService = default;
        private ApplicationStateHistoryModel _applicationStateHistoryModel = default;
        private ItemLocatorModel _itemLocatorModel = default;
        private ItemsModel _itemsModel = default;
        private PlayerModel _playerModel = default;
        private CampaignModel _campaignModel = default;
        private LootTableModel _lootTableModel = default;
        private StoreModel _storeModel = default;
        private ConstantModel _constantModel = default;
        private EventModel _eventModel = default;
        #endregion

        #region ATTRIBUTES

        /// <summary>
        /// Shared scratch buffer, reset with Length = 0 before each use, so its text only holds
        /// while the method that built it is still running.
        /// </summary>
        private StringBuilder _stringBuilder = new StringBuilder();
        /// <summary>
        /// Both lists are cleared and refilled on every PVE refresh, splitting the missions that
        /// drop the searched item by the player's unlock state.
        /// </summary>
        private List<uint> _unlockedMissionIds = new List<uint>();
        private List<uint> _lockedMissionIds = new List<uint>();
        #endregion

        #region API
        /// <summary> 
        /// Uses for model retrievals, and also for asynchrounous operations' triggering.
        /// </summary>
        public override void Initialize()
        {
            // Services and the first two models come from GetService and GetModel, and the rest
            // from WaitModel; the refresh methods read all of them later.
            _loadAssetService = GetService<LoadAssetService>();
            _langService = GetService<LangService>();
            _blurService = GetService<BlurService>();
            _itemLocatorModel = GetModel<ItemLocatorModel>();
            _applicationStateHistoryModel = GetModel<ApplicationStateHistoryModel>();

            _itemsModel = WaitModel<ItemsModel>();
            _playerModel = WaitModel<PlayerModel>();
            _lootTableModel = WaitModel<LootTableModel>();
            _campaignModel = WaitModel<CampaignModel>();
            _storeModel = WaitModel<StoreModel>();
            _constantModel = WaitModel<ConstantModel>();
            _eventModel = WaitModel<EventModel>();

            _tabWidget.InitTabs();
            _tabWidget.SetTab((int)FindItemTabsEnum.MISS, null);
            _tabWidget.SetTab((int)FindItemTabsEnum.STORE, null);
            _tabWidget.SetTab((int)FindItemTabsEnum.GACHA, null);

            // Only the missions tab stays reachable, because store and gacha are locked right
            // after the tabs are set.
            _tabWidget.LockTab((int)FindItemTabsEnum.STORE, true);
            _tabWidget.LockTab((int)FindItemTabsEnum.GACHA, true);

            // Pools are initialized here, before any refresh asks them for tiles.
            _PVETilePool.Init();
            _objectiveTilePool.Init();
            _eventTilePool.Init();
            _lockedPVETilePool.Init();
            
            _storeTilePool.Init();
        }


        /// <summary> 
        /// Bindings.
        /// </summary>
        public override void InitializationComplete()
        {
            // The handler is bound first and then called directly with the current state, so a
            // view that finishes initializing while the app is already in FIND_ITEM still shows
            // and refreshes itself.
            _tabWidget.onTabSwitched.Bind(SwitchTab);
            _playerModel.itemQuantitiesChanged.Bind(OnItemQuantitiesChanged);
            _applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);
            ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);
        }
        #endregion

        #region HELPER
        /// <summary>
        /// Entering FIND_ITEM refreshes everything every time, and any other state only hides the
        /// root.
        /// </summary>
        private void ApplicationStateChangedHandler(int state)
        {
            if (state == (int)ApplicationStateEnum.FIND_ITEM)
            {
                _root.SetActive(true);
                RefreshAll();
                return;
            }
            _root.SetActive(false);
        }

        /// <summary>
        /// Tiles are rebuilt before the scroll content is swapped, and the content is moved back to
        /// the origin so the new tab starts from its top.
        /// </summary>
        private void SwitchTab(int newTab)
        {
            RefreshTab(newTab);

            _scrollRect.content = _tabWidget.GetCurrentTabContent() as RectTransform;
            _scrollRect.content.transform.localPosition = Vector3.zero;
        }
        
        /// <summary>
        /// Builds an event tile's status line. For completion events the completed share is floored
        /// to a percent, so 3 of 4 missions gives 75 in the {:CompletionPercentage} token and 4 of
        /// 4 gives the COMPLETED text. For points events it counts reward steps, as below. Any
        /// other meta throws.
        /// </summary>
        private string GetInfoTextFromMeta(EventConfig eventConfig)
        {
            string info = string.Empty;
            if (eventConfig.meta == EventMetaEnum.COMPLETION)
            {
                int percent = Mathf.FloorToInt((float)ComputeMissionCounts(eventConfig.missionIds) / (float)eventConfig.missionIds.Count * 100);
                StringBuilder sb = new StringBuilder();
                if (percent == 100)
                {
                    sb.Append(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "COMPLETED"));
                }
                else
                {
                    sb.Append(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "COMPLETION"));
                    sb = sb.Replace("{:CompletionPercentage}", percent.ToString());
                }
                info = sb.ToString();
            }
            else if (eventConfig.meta == EventMetaEnum.POINTS || eventConfig.meta == EventMetaEnum.POINTS_LEADERBOARD)
            {
                // i is declared outside the loop because its final value is the number of steps
                // reached. Counting stops at the first step worth more than the player's points,
                // so the steps must be in ascending order: with 100, 250 and 500 and 300 points
                // this gives 2, shown as a fraction of 3, and the leaderboard variant drops the
                // LABEL_STEP prefix.
                int i = 0;
                for (; i < eventConfig.eventStepRewardConfigs.Count; i++)
                {
                    int playerPoints = _playerModel.itemStock.GetQuantity(eventConfig.pointItemId);
                    if (eventConfig.eventStepRewardConfigs[i].pointValue > playerPoints)
                    {
                        break;
                    }
                }
                info = eventConfig.meta == EventMetaEnum.POINTS_LEADERBOARD ? string.Empty : _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "LABEL_STEP");
                info += StringFormatHelper.GetFractionFormat(i.ToString(), eventConfig.eventStepRewardConfigs.Count.ToString());
            }
            else
            {
                throw new System.NotImplementedException();
            }
            return info;
        }

        /// <summary>
        /// Counts the missions whose objective bitmask has the MISSION_COMPLETE bit set, and
        /// returns 0 for an empty list. Every id must be a key of missionIdToObjectives, or the
        /// lookup throws.
        /// </summary>
        protected int ComputeMissionCounts(List<uint> missionIds)
        {
            int nbr = 0;
            for (int i = 0; i < missionIds.Count; i++)
            {
                if ((_playerModel.missionIdToObjectives[missionIds[i]] & (uint)MissionObjectiveEnum.MISSION_COMPLETE) != 0)
                {
                    nbr += 1;
                }
            }
            return nbr;
        }


        private void RefreshAll()
        {
            // lastItemIdSearched must be a key of itemIdToItemConfig, or the lookup throws before
            // any tab is switched.
            RefreshHeader(_itemsModel.itemIdToItemConfig[_itemLocatorModel.lastItemIdSearched]);
            _tabWidget.SwitchTab((int)FindItemTabsEnum.MISS);
        }

        private void RefreshHeader(ItemConfig item)
        {
            // The item name is uppercased and its icon is loaded as a sprite from the UI asset
            // bundle.
            _itemName.text = _langService.GetText(_langService.LoadFileFromName("Item/Info"), item.nameKey).ToUpper();
            _itemImage.sprite = _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, item.iconPath, AssetType.SPRITE) as Sprite;
        }

        /// <summary>
        /// The tab index is recorded even when it matches no case. The missions tab rebuilds three
        /// sections in turn: mission tiles, the objective tile and event tiles.
        /// </summary>
        private void RefreshTab(int tabIndex)
        {
            _currentTabOpen = tabIndex;

            switch (tabIndex)
            {
                case (int)FindItemTabsEnum.MISS:
                    RefreshPVETiles();
                    RefreshObjectiveTiles();
                    RefreshEventTiles();
                    break;
                case (int)FindItemTabsEnum.STORE:
                    RefreshStoreTiles();
                    break;
                case (int)FindItemTabsEnum.GACHA:
                    RefreshGachaTiles();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Missions are split first and then filled, so each list's position i is that mission's
        /// index in its own pool. RefreshPVETile picks the pool with the same unlock test, which
        /// keeps the two index ranges from clashing, and EndOfRefresh gets each list's count.
        /// </summary>
        private void RefreshPVETiles()
        {
            _lockedMissionIds.Clear();
            _unlockedMissionIds.Clear();

            foreach (uint missionId in _itemLocatorModel.missionIdToFindItemResponse.Keys)
            {
                // Unlock state is read through the config's missionId rather than the dictionary
                // key itself.
                if (_playerModel.missionIdToUnlockState[_campaignModel.missionIdToMissionConfig[missionId].missionId])
                {
                    _unlockedMissionIds.Add(missionId);
                }
                else
                {
                    _lockedMissionIds.Add(missionId);
                }
            }

            for (int i = 0; i < _unlockedMissionIds.Count; i++)
            {
                RefreshPVETile(i, 
                    _campaignModel.missionIdToMissionConfig[_unlockedMissionIds[i]], 
                    _itemLocatorModel.missionIdToFindItemResponse[_unlockedMissionIds[i]].items);
            }

            for (int i = 0; i < _lockedMissionIds.Count; i++)
            {
                RefreshPVETile(i,
                    _campaignModel.missionIdToMissionConfig[_lockedMissionIds[i]],
                    _itemLocatorModel.missionIdToFindItemResponse[_lockedMissionIds[i]].items);
            }

            _PVETilePool.EndOfRefresh(_unlockedMissionIds.Count);
            _lockedPVETilePool.EndOfRefresh(_lockedMissionIds.Count);
        }

        /// <summary>
        /// isHard comes from the type of the mission's chapter. For hard missions, the title
        /// appends the remaining daily completions: a limit of 3 with 1 done today gives FIGHT(2).
        /// A locked tile stops after UnlockTile(false), while an unlocked one also gets rewards, a
        /// fight button and a clear button.
        /// </summary>
        private void RefreshPVETile(int index, MissionConfig missionConfig, List<FindItemLootResponse> loots)
        {
            bool isHard = _campaignModel.chapterIdToChapterConfig[_campaignModel.missionIdToMissionConfig[missionConfig.missionId].chapterId].type == MissionTypeEnum.HARD;
            int nbAttempts = CampaignHelper.GetNbMissionsPossible(_playerModel, _campaignModel, _itemsModel, _constantModel, missionConfig.missionId);
            string missionType = isHard ?
                _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "HARD_DIFFICULTY").ToUpper()
                : _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "NORMAL_DIFFICULTY").ToUpper();

            // This text becomes the tile title passed to SetPVEFindItemTile, which receives it
            // uppercased.
            _stringBuilder.Length = 0;
            _stringBuilder.Append(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "FIGHT"));
            if (isHard)
            {
                _stringBuilder.Append("(").Append((int)_constantModel.idToConstant[ConstantIdHelper.MISSION_HARD_COMPLETION_LIMIT] -
                    _playerModel.missionIdToDailyCompletion[missionConfig.missionId]).Append(")");
            }

            // Pool chosen by the same unlock state used to partition the missions in
            // RefreshPVETiles.
            if (_playerModel.missionIdToUnlockState[missionConfig.missionId])
            {
                _PVETileInModification = _PVETilePool.GetTile(index, new System.Action<uint>(OnFightButtonClicked), new System.Action<uint>(OnClearButtonClicked), 
                    _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "CLEAR").ToUpper());
            }
            else
            {
                _PVETileInModification = _lockedPVETilePool.GetTile(index, new System.Action<uint>(OnFightButtonClicked), new System.Action<uint>(OnClearButtonClicked),
                    _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "CLEAR").ToUpper());
            }


            _PVETileInModification.SetPVEFindItemTile(missionConfig.missionId, missionConfig.name, isHard, 
                _playerModel.missionIdToObjectives[missionConfig.missionId], missionType, _stringBuilder.ToString().ToUpper());

            if (!_playerModel.missionIdToUnlockState[missionConfig.missionId])
            {
                _PVETileInModification.UnlockTile(false);
            }
            else
            {
                _PVETileInModification.UnlockTile(true);
                // The searched item goes to its own slot together with the player's current
                // quantity, and the other loots fill rewardPool in order. For loots A, searched
                // and B, A lands at 0 and B at 1, and EndOfRefresh gets 2.
                int rewardIndex = 0;
                foreach (FindItemLootResponse lootResponse in loots)
                {
                    if (lootResponse.id == _itemLocatorModel.lastItemIdSearched)
                    {
                        _stringBuilder.Length = 0;
                        _stringBuilder.Append(_playerModel.GetItemQuantity(lootResponse.id));
                        _PVETileInModification.SetSearchedReward(lootResponse.maxDropCount.ToString(),
                            _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemsModel.itemIdToItemConfig[lootResponse.id].iconPath, AssetType.SPRITE) as Sprite,
                            lootResponse.id, _stringBuilder.ToString());
                    }
                    else
                    {
                        _PVETileInModification.rewardPool.GetTile(rewardIndex).SetItemTile(
                            _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemsModel.itemIdToItemConfig[lootResponse.id].iconPath, AssetType.SPRITE) as Sprite,
                            lootResponse.maxDropCount.ToString(), lootResponse.id, false);
                        rewardIndex += 1;
                    }
                }
                _PVETileInModification.rewardPool.EndOfRefresh(rewardIndex);

                _PVETileInModification.fightButton.RefreshCurrency(_campaignModel.missionIdToMissionConfig[missionConfig.missionId].entryPrice);
                // The fight button is active only when GetNbMissionsPossible reports at least one
                // attempt.
                if (nbAttempts > 0)
                {
                    _PVETileInModification.fightButton.ChangeState((int)SF_TitlePriceButton.UI_STATE.ACTIVATE);
                }
                else
                {
                    _PVETileInModification.fightButton.ChangeState((int)SF_TitlePriceButton.UI_STATE.LOCK);
                }

                // The fight button's title is rebuilt here from an uppercased FIGHT, with the same
                // remaining-count suffix for hard missions.
                _stringBuilder.Length = 0;
                _stringBuilder.Append(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "FIGHT").ToUpper());
                if (isHard)
                {
                    _stringBuilder.Append("(").Append((int)_constantModel.idToConstant[ConstantIdHelper.MISSION_HARD_COMPLETION_LIMIT] -
                        _playerModel.missionIdToDailyCompletion[missionConfig.missionId]).Append(")");
                }
                _PVETileInModification.fightButton.RefreshTitle(_stringBuilder.ToString());


                _PVETileInModification.clearButton.RefreshCurrency(_campaignModel.missionIdToMissionConfig[missionConfig.missionId].simulationPrice);
                // The clear button is standard when at least one auto-win is possible and locked
                // otherwise.
                if (CampaignHelper.GetNbAutoWinPossible(_playerModel, _campaignModel, _itemsModel, _constantModel, missionConfig.missionId) > 0)
                {
                    _PVETileInModification.clearButton.ChangeState((int)SF_TitlePriceButton.UI_STATE.STANDARD);
                }
                else
                {
                    _PVETileInModification.clearButton.ChangeState((int)SF_TitlePriceButton.UI_STATE.LOCK);
                }
            }
        }

        private void RefreshObjectiveTiles()
        {
            // At most one objective tile is shown, however many objectives exist.
            if (_itemLocatorModel.objectives.Count > 0)
            {
                RefreshObjectiveTile(0);
                _objectiveTilePool.EndOfRefresh(1);
            }
            else
            {
                _objectiveTilePool.EndOfRefresh(0);
            }
        }

        private void RefreshObjectiveTile(int index)
        {
            // OnGoToObjectiveClicked ignores its argument and always switches to the FORGE state.
            _objectiveTileInModification = _objectiveTilePool.GetTile(index, new System.Action<int>(OnGoToObjectiveClicked),
                _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "GO").ToUpper());
            _objectiveTileInModification.SetObjectiveFindItemTile(index, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "AVAILABLE_DAILY").ToUpper());
        }

        /// <summary>
        /// Builds one tile per event that drops the searched item. The timestamp is read once, so
        /// every tile is measured against the same moment.
        /// </summary>
        private void RefreshEventTiles()
        {
            int nbDisplays = 0;
            int now = EventHelper.GetTimeStamp();
            foreach (KeyValuePair<uint,FindItemResponse> pair in _itemLocatorModel.eventIdToFindItemResponse)
            {
                EventConfig eventConfig = _eventModel.idToEventConfig[pair.Key];
                _stringBuilder.Length = 0;
                _stringBuilder.Append(PathHelper.EVENT_LIST_PORTRAIT_PATH);
                _stringBuilder.Append(eventConfig.mainVisual);
                // Each event takes the next free tile index, so tiles stay contiguous in the pool.
                _eventTileInModification = _eventTilePool.GetTile(nbDisplays);
                _eventTileInModification.SetEventChoiceTile(
                    _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _stringBuilder.ToString(), AssetType.SPRITE) as Sprite,
                    eventConfig);
                string enterButtonText = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "ENTER").ToUpper();
                _eventTileInModification.enterButton.SetState(
                    (int)SF_StandardButton.UI_STATE.ACTIVATE, 
                    enterButtonText,
                    (index) => OnSelectEvent(eventConfig.eventId));
                _eventTileInModification.enterButton.SetState((int)SF_StandardButton.UI_STATE.LOCK, enterButtonText, null);
                // Pooled tiles are reused across refreshes, so old listeners are removed first.
                // Without this, a click would also fire handlers for events the tile showed
                // before. Each lambda captures eventConfig, which is declared inside the loop, so
                // each tile keeps its own event id.
                _eventTileInModification.infoButton.onClick.RemoveAllListeners();
                _eventTileInModification.infoButton.onClick.AddListener((index) => OnEventInfo(eventConfig.eventId));
                // Before the start, the tile counts down to the start. Between start and close, it
                // counts down to the close in red when under 3600 seconds and in yellow otherwise,
                // with green when all missions are complete. Past closingTime, neither branch
                // runs.
                if (now < eventConfig.startingTime)
                {
                    _eventTileInModification.LockAnnounced(
                        StringFormatHelper.SecondToTime(eventConfig.startingTime - now),
                        _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "LABEL_STARTS_IN")
                    );
                    
                }
                else if (now < eventConfig.closingTime)
                {
                    _eventTileInModification.RefreshUnlocked(
                        StringFormatHelper.SecondToTime(eventConfig.closingTime - now),
                        GetInfoTextFromMeta(eventConfig),
                        (eventConfig.closingTime - now < 3600) ? CustomColorHelper.ALERT_RED : CustomColorHelper.SUN_YELLOW,
                        ((float)ComputeMissionCounts(eventConfig.missionIds) / (float)eventConfig.missionIds.Count == 1.0f) ? CustomColorHelper.VALID_GREEN : CustomColorHelper.PUR_WHITE,
                        0
                    );
                }
                // The level lock is applied apart from timing, and the required level fills the
                // {:PlayerLevel} token.
                if (_playerModel.playerLevel < eventConfig.levelRequired)
                {
                    StringBuilder minRequirement = new StringBuilder(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "MIN_LVL_REQUIREMENT"));
                    minRequirement = minRequirement.Replace("{:PlayerLevel}", eventConfig.levelRequired.ToString());
                    _eventTileInModification.LockLevelRequirement(minRequirement.ToString());

                }
                else
                {
                    _eventTileInModification.UnlockLevelRequirement();
                }
                nbDisplays += 1;
            }
            _eventTilePool.EndOfRefresh(nbDisplays);
        }

        /// <summary>
        /// Builds one tile per found item in each store, reading the store's parallel lists at the
        /// item's IndexOf position, so each found id must be in that store's itemIds. A tile is
        /// buyable when stock is above zero and the player holds at least the price in that
        /// currency's item: a price of 50 with 40 held is not buyable.
        /// </summary>
        private void RefreshStoreTiles()
        {
            int nbDisplays = 0;
            foreach(KeyValuePair<uint, FindItemResponse> pair in _itemLocatorModel.storeIdToFindItemResponse)
            {
                Store store = _storeModel.storeIdToStore[pair.Key];
                for (int i = 0, max = pair.Value.items.Count; i < max; i++)
                {
                    int index = store.itemIds.IndexOf(pair.Value.items[i].id);
                    uint itemId = store.itemIds[index];
                    int price = store.prices[index];
                    int quantity = store.quantities[index];
                    ItemTypeEnum currency = store.currencies[index];

                    bool enoughSold = store.stock[index] > 0;
                    bool enoughFunds = _playerModel.GetItemQuantity(ItemIdHelper.itemTypeToItemId[currency]) >= price;

                    _storeTileInModification = _storeTilePool.GetTile(nbDisplays);
                    _storeTileInModification.SetCommon(store.id, index, 
                        _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemsModel.itemIdToItemConfig[itemId].iconPath, AssetType.SPRITE) as Sprite,
                        _itemsModel.itemIdToItemConfig[itemId].name, "#Special Tag");
                    _storeTileInModification.SetTileFull(enoughSold && enoughFunds,
                        price, _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS,
                        _itemsModel.itemIdToItemConfig[ItemIdHelper.itemTypeToItemId[currency]].iconPath, AssetType.SPRITE) as Sprite);
                    switch (store.storeTypeEnum)
                    {
                        case StoreTypeEnum.BUNDLE:
                            _storeTileInModification.SetBundleTile("#Timer");
                            break;
                        default:
                            break;
                    }

                    // The same pooled tile is rebound on every refresh, so its previous binding is
                    // disposed before OnBuyDirectly is bound.
                    _storeTileInModification.onTileClicked.Dispose();
                    _storeTileInModification.onTileClicked.Bind(OnBuyDirectly);

                    nbDisplays += 1;
                }
            }
            _storeTilePool.EndOfRefresh(nbDisplays);
            DisplayNoResultFeedback(nbDisplays == 0);
        }
        
        /// <summary>
        /// Only the store loop counts toward nbDisplays, so the no-result feedback depends on
        /// storeIdToFindItemResponse alone. Gacha matches are looked up in the gacha store's
        /// parallel lists and only logged.
        /// </summary>
        private void RefreshGachaTiles()
        {
            int nbDisplays = 0;

            foreach(uint storeId in _itemLocatorModel.storeIdToFindItemResponse.Keys)
            {
                RefreshGachaTile(storeId);
                nbDisplays += 1;
            }

            foreach(uint gachaId in _itemLocatorModel.gachaIdToFindItemResponse.Keys)
            {
                int index = _storeModel.gatchaStore.itemIds.IndexOf(gachaId);
                uint lootTableId = _storeModel.gatchaStore.itemIds[index];
                int price = _storeModel.gatchaStore.prices[index];
                int quantity = _storeModel.gatchaStore.quantities[index];
                ItemTypeEnum currency = _storeModel.gatchaStore.currencies[index];

                LootTable lootTable = _lootTableModel.lootTableIdToLootTable[lootTableId];

                Debug.Log("Found item " + _itemLocatorModel.lastItemIdSearched + " in store " + _storeModel.gatchaStore.id +
                    " at " + index + " using the loot table " + lootTable.id + " cost " + price + " " + currency);
            }
            
            DisplayNoResultFeedback(nbDisplays == 0);
        }

        private void RefreshGachaTile(uint storeId)
        {

        }

        private void DisplayNoResultFeedback(bool display)
        {
            _noResultsFeedback.SetActive(display);
        }

        /// <summary>
        /// Selects the chapter, updates the chapter and then the mission, and switches the
        /// application state to CAMPAIGN last.
        /// </summary>
        private void OnFightButtonClicked(uint missionId)
        {
            uint chapterId = _campaignModel.missionIdToMissionConfig[missionId].chapterId;
            Dispatcher.Dispatch(new SelectChapterEvent(SelectChapterEvent.SELECT_CHAPTER, chapterId, false));
            Dispatcher.Dispatch(new CampaignEvent(CampaignEvent.UPDATE_CHAPTER, chapterId));
            Dispatcher.Dispatch(new CampaignEvent(CampaignEvent.UPDATE_MISSION, missionId));
            Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.CAMPAIGN));
        }

        /// <summary>
        /// Updates the mission and then its chapter from missionIdToChapterId before pushing the
        /// popup sequence.
        /// </summary>
        private void OnClearButtonClicked(uint missionId)
        {
            Dispatcher.Dispatch(new CampaignEvent(CampaignEvent.UPDATE_MISSION, missionId));
            Dispatcher.Dispatch(new CampaignEvent(CampaignEvent.UPDATE_CHAPTER, _campaignModel.missionIdToChapterId[missionId]));
            PopupManager.instance.PushSequence(6, 5, 1, 6, null);
        }

        /// <summary>
        /// The changed id and delta are ignored, and the open tab is rebuilt only while the
        /// find-item screen is the current state.
        /// </summary>
        private void OnItemQuantitiesChanged(uint id, float delta)
        {
            if (_applicationStateHistoryModel.currentStateId == (int)ApplicationStateEnum.FIND_ITEM)
            {
                RefreshTab(_currentTabOpen);
            }
        }

        private void OnGoToObjectiveClicked(int objectiveTab)
        {
            Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.FORGE));
        }

        private void OnSelectEvent(uint eventId)
        {
            Dispatcher.Dispatch(new EventSelectEvent(EventEvent.SELECT_EVENT, eventId));
            Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.EVENT_MISSION_CHOICE));
        }

        private void OnEventInfo(uint eventId)
        {
            // The screenshot is blurred before the event is selected and the popup sequence is
            // pushed.
            _blurService.BlurScreenshot();
            Dispatcher.Dispatch(new EventSelectEvent(EventEvent.SELECT_EVENT, eventId));
            PopupManager.instance.PushSequence(9, 3, 1, 14, null);
        }

        /// <summary>
        /// Bound to each store tile's click, and the open tab is refreshed right after the purchase
        /// is dispatched.
        /// </summary>
        public void OnBuyDirectly(uint storeID, int itemIndex)
        {
            Dispatcher.Dispatch(new StoreEvent(StoreEvent.BUY_ITEM, storeID, itemIndex));
            RefreshTab(_currentTabOpen);
        }



        /// <summary>
        /// This handler only logs, and nothing in this class binds it.
        /// </summary>
        public void OnLockedTabClicked(int tabIndex)
        {
            Debug.Log("C'est LOCK BANANE");
        }
        #endregion
    }
}
