/*
 * Shows the player's soldiers as a grid of tiles built from the player model's sorted ID list. The
 * root is visible only in the SOLDIER_COLLECTION state. Entering that state dispatches
 * mark-as-read, sort and filter events with the player's saved settings and then redraws, while
 * entering HUB dispatches a filter event with no criteria. Any later soldierIdsSorted signal
 * redraws every tile with its gear-slot states, token progress, texts and sprites. Sort switches
 * and the filter button dispatch events or push a popup, and tile clicks select a soldier,
 * unlocking it first when activated and affordable.
 */
using System;
using System.Text;
using Jalratix;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Type;
using CyneTor.Widget;
using ValmetecHistory.Event;
using ValmetecHistory.Model;
using CyneTor.Model;
using UnityEngine;
using CyneTor.Service;
using UnityEngine.UI;
using ValmetecLang.Service;
using ValmetecLang.Model;
using ZalroZa;
using RenleTia;
using CyneTor.Type.Enum;

namespace CyneTor.View
{
    public class SoldierCollectionView : Valmetec.View.AbstractView
    {
        [SerializeField]
        private GameObject _root;
        [SerializeField]
        private SwitchPanelWidget _sortingSwitchWidget;
        [SerializeField]
        private SF_StandardButton _filterButton;
        [SerializeField]
        private CollectionTilePoolWidget _tilePool;
        [SerializeField]
        private RectTransform _scrollViewRectTransform;

        private LoadAssetService _loadAssetService;
        private SoldiersModel _soldiersModel;
        private PlayerModel _playerModel;
        private ItemsModel _itemModel;
        private ApplicationStateHistoryModel _applicationStateHistoryModel;
        private ConstantModel _constantModel;
        private LangService _langService;
        private BadgeNotificationService _badgeNotificationService;

        /// <summary>
        /// These are scratch buffers reused for every tile. The gear array is sized to
        /// MOD_SLOT_COUNT in InitializationComplete.
        /// </summary>
        private BasicGearWidget.BasicGearState[] _gearStatesTemp;
        private SoldierProgression _soldierProgressionTemp;

        /// <summary>
        /// The builder is shared by all text composition and is reset with Length = 0 before each
        /// use.
        /// </summary>
        private StringBuilder _stringBuilder = new StringBuilder();
        string _activateKeyword;

        public SoldierCollectionView()
            : base()
        {

        }

        public override void Initialize()
        {
            _loadAssetService = this.GetService<LoadAssetService>();
            _langService = this.GetService<LangService>();
            _badgeNotificationService = this.GetService<BadgeNotificationService>();
            _soldiersModel = WaitModel<SoldiersModel>();
            _playerModel = WaitModel<PlayerModel>();
            _itemModel = WaitModel<ItemsModel>();
            _constantModel = WaitModel<ConstantModel>();
            WaitModel<LangModel>();
            _applicationStateHistoryModel = this.GetModel<ApplicationStateHistoryModel>();
        }

        public override void InitializationComplete()
        {
            // The gear array must exist before the refresh binding below, since every
            // RefreshSoldierTile call fills it.
            _gearStatesTemp = new BasicGearWidget.BasicGearState[SoldiersModel.MOD_SLOT_COUNT];

            _playerModel.soldierIdsSorted.Bind(RefreshAll);
            // This text is fetched and upper-cased once, then passed to every tile.
            _activateKeyword = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "ACTIVATE").ToUpper();

            _sortingSwitchWidget.InitSwitchs();
            _sortingSwitchWidget.SetSwitch(0, OnSortByPowerButtonClick);
            _sortingSwitchWidget.SetSwitch(1, OnSortByNameButtonClick);

            _filterButton.InitButton();
            _filterButton.SetState(0, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "FILTERS").ToUpper(), OnFilterButtonClick);


            _tilePool.Init();

            _applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);
            // The current state is applied right away, because the bind only reacts to later
            // changes.
            ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);

            CenterCollection();
        }

        private void ApplicationStateChangedHandler(int state)
        {
            if (state == (int)ApplicationStateEnum.SOLDIER_COLLECTION)
            {
                _root.SetActive(true);

                // Events are dispatched in this order: mark read, sort with the saved sorting
                // type, then filter with the saved layer IDs and lock flag. RefreshAll then
                // redraws the tiles.
                Dispatcher.Dispatch(new SoldierEvent(SoldierEvent.MARK_POPUP_AS_READ, 0));
                Dispatcher.Dispatch(new SortPlayerSoldiersEvent(SortPlayerSoldiersEvent.SORT_COLLECTION, _playerModel.soldierCollectionSortingType));
                Dispatcher.Dispatch(new FilterPlayerSoldiersEvent(FilterPlayerSoldiersEvent.FILTER_COLLECTION, _playerModel.soldierCollectionFilterLayerIds, _playerModel.soldierCollectionFilterLock));
                RefreshAll();
            }
            else if (state == (int)ApplicationStateEnum.HUB)
            {
                _root.SetActive(false);
                // Only a return to HUB clears the filter. Any other state just hides the root and
                // leaves the filter as it was.
                ResetSoldierCollection();
            }
            else
            {
                _root.SetActive(false);
            }
        }

        private void ResetSoldierCollection()
        {
            // Dispatching the filter event without layer IDs or lock arguments is how the
            // collection filter is reset.
            Dispatcher.Dispatch(new FilterPlayerSoldiersEvent(FilterPlayerSoldiersEvent.FILTER_COLLECTION));
        }

        private void CenterCollection()
        {
            // Finds how many whole columns fit and shifts the left edge by half the leftover width
            // so the grid sits centered. The bottom offset is forced to 0.
            RectTransform rectCollection = _tilePool.transform as RectTransform;
            GridLayoutGroup gridLayoutCollection = _tilePool.GetComponent<GridLayoutGroup>();

            float collectionWidth = rectCollection.rect.width;
            float gridLayoutSpace = gridLayoutCollection.cellSize.x + gridLayoutCollection.spacing.x;
            float columnWidth = gridLayoutCollection.cellSize.x;

            bool doit = true;
            // For example, with width 1000, cell 200 and spacing 20, the step is 220 and
            // columnWidth grows 200 → 420 → 640 → 860. The next step to 1080 exceeds 1000, so the
            // loop stops with four columns.
            while (doit)
            {
                if (columnWidth + gridLayoutSpace <= collectionWidth)
                {
                    columnWidth += gridLayoutSpace;
                }
                else
                {
                    doit = false;
                }
            }

            // Continuing the example: (1000 − 860) × 0.5 = 70. If even one cell is wider than the
            // collection, delta is negative.
            float delta = (collectionWidth - columnWidth) * 0.5f;

            rectCollection.offsetMin = new Vector2(delta, 0);
        }

        private void RefreshAll()
        {
            RefreshTiles();
        }

        private void RefreshTiles()
        {
            // Tile i shows sortedSoldierIds[i], and the same click, activate, slot count and
            // keyword arguments go to every tile.
            for (int i = 0; i < _playerModel.sortedSoldierIds.Count; ++i)
            {
                RefreshSoldierTile(_playerModel.sortedSoldierIds[i], _tilePool.GetTile(
                        i,
                        new Action<uint>(OnSoldierTileClicked),
                        new Action<uint>(OnSoldierTileActivated),
                        SoldiersModel.MOD_SLOT_COUNT,
						_activateKeyword
                    )
                );
            }

            // EndOfRefresh is told how many tiles this pass used.
            _tilePool.EndOfRefresh(_playerModel.sortedSoldierIds.Count);
        }

        private void RefreshSoldierTile(uint soldierID, SoldierCollectionTileWidget tile)
        {
            uint gearItemId = uint.MaxValue;
            _soldierProgressionTemp = _playerModel.soldierIdToSoldierProgression[soldierID];
            SoldierConfig soldierConfig = _soldiersModel.GetSoldierConfigById(soldierID);

            for (int i = 0; i < _gearStatesTemp.Length; i++)
            {
                // Slot configs are looked up by the soldier's current gear level, then by slot
                // index.
                gearItemId = soldierConfig.soldierModLevelToSoldierModSlotConfig[_soldierProgressionTemp.gearLevel][i].gearItemId;

                // Bit i of slotEquipped marks slot i as equipped; for example, a mask of 5 (binary
                // 101) marks slots 0 and 2.
                if((_soldierProgressionTemp.slotEquipped & (1 << i)) != 0)
                {
                    _gearStatesTemp[i] = BasicGearWidget.BasicGearState.EQUIPED;
                }
                else if(_playerModel.GetItemQuantity(gearItemId) > 0)
                {
                    if(_soldierProgressionTemp.soldierLevel >= soldierConfig.soldierModLevelToSoldierModSlotConfig[_soldierProgressionTemp.gearLevel][i].levelRequired)
                    {
                         _gearStatesTemp[i] = BasicGearWidget.BasicGearState.CAN_BE_EQUIPED;
                    }
                    else
                    {
                        _gearStatesTemp[i] = BasicGearWidget.BasicGearState.COULD_BE_EQUIPED;
                    }
                }
                else
                {
                    _gearStatesTemp[i] = BasicGearWidget.BasicGearState.FIND;
                }
            }
            
            // This is the number of the soldier's own token item the player holds.
            int quantity = _playerModel.GetItemQuantity(_itemModel.soldierIdToTokenId[_soldierProgressionTemp.soldierId]);
            int cost = _soldiersModel.GetNextRankTokenCost(_soldierProgressionTemp);
            // Unlocked soldiers show their current rank, and locked ones show their tier's start
            // rank.
            int startRank = _soldierProgressionTemp.unlocked ? _soldierProgressionTemp.rank : _soldiersModel.tierIdToTierConfig[soldierConfig.tierId].startRank;
            string progressText;

            // At or above the SOLDIER_RANK_MAX constant, the progress text is the max label
            // instead of a quantity/cost fraction.
            if(_soldierProgressionTemp.rank >= _constantModel.idToConstant[ConstantIdHelper.SOLDIER_RANK_MAX])
            {
                progressText = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "LABEL_MAX");
            }
            else
            {
                progressText = StringFormatHelper.GetFractionFormat(quantity.ToString(), cost.ToString());
            }

            // For example, 30 tokens against a cost of 20 gives 1.5 and shows the badge. With a
            // cost of 0 the float division gives infinity, or NaN when quantity is also 0, and NaN
            // fails the >= 1 test.
            float tokenPercentage = (float)quantity / (float)cost;
            _badgeNotificationService.DisplayBadgeNotification(tile, tokenPercentage >= 1);
			
			_stringBuilder.Length = 0;
			_stringBuilder.Append(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "LABEL_LEVEL"));
			_stringBuilder.Append(" ");
			_stringBuilder.Append(_soldierProgressionTemp.soldierLevel.ToString());
			string levelText = _stringBuilder.ToString().ToUpper();
			
			_stringBuilder.Length = 0;
			_stringBuilder.Append(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "LABEL_GEARS"));
			_stringBuilder.Append(" ");
			// The gear level is zero-based, so 1 is added before the ToRoman conversion; a
			// gearLevel of 2 passes 3.
			_stringBuilder.Append((_soldierProgressionTemp.gearLevel + 1).ToRoman());
			string gearLevelText = _stringBuilder.ToString().ToUpper();

            // The weapon name and weapon icon both come from the soldier's first weapon, and that
            // weapon's item config is cast to WeaponItemConfig for its icon path.
            tile.SetSoldierTile(
                soldierConfig.id,
                _soldierProgressionTemp.unlocked,
                soldierConfig.firstName.ToUpper(),
                soldierConfig.secondName.ToUpper(),
                _itemModel.itemIdToItemConfig[soldierConfig.weapons[0].weaponId].name.ToUpper(),
                levelText,
				gearLevelText,
				progressText,
                _soldierProgressionTemp.power,
                startRank,
                tokenPercentage,
                _loadAssetService.LoadAsset(CyneTor.Helper.AssetBundlesHelper.UI_ASSETS, _soldiersModel.GetSoldierConfigById(soldierID).portraitSmall) as Sprite,
                _loadAssetService.LoadAsset(CyneTor.Helper.AssetBundlesHelper.UI_ASSETS, ((WeaponItemConfig)_itemModel.itemIdToItemConfig[_soldiersModel.soldierConfigs[_soldierProgressionTemp.soldierId].weapons[0].weaponId]).smallIconPath) as Sprite,
                _loadAssetService.LoadAsset(CyneTor.Helper.AssetBundlesHelper.UI_ASSETS, _soldiersModel.GetSoldierFaction(soldierID).icon) as Sprite,
                _gearStatesTemp
            );
        }

        private void RefreshFilterButton()
        {
            _stringBuilder.Length = 0;

            _stringBuilder.Append(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "FILTERS"));

            // A count in parentheses is appended only when the sorted list differs in size from
            // allSoldiers. For example, 12 of 40 shown gives the label followed by "(12)", with no
            // space and no upper-casing.
            if(_playerModel.allSoldiers.Count != _playerModel.sortedSoldierIds.Count)
            {
                _stringBuilder.Append("(").Append(_playerModel.sortedSoldierIds.Count).Append(")");
            }

            _filterButton.RefreshTitle(_stringBuilder.ToString());
        }

        private void OnSoldierTileClicked(uint soldierID)
        {
            // The soldier is selected before the state change, so the next state already has it
            // selected.
            Dispatcher.Dispatch(new SoldierEvent(SoldierEvent.SELECT_SOLDIER, soldierID));
            Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, 4));
        }

        private void OnSoldierTileActivated(uint soldierID)
        {
            // The unlock price is in soft currency, taken from the soldier tier's currency array
            // at that tier's start rank.
            Price price = new Price(ItemIdHelper.SOFT_CURRENCY_ID, _soldiersModel.tierIdToTierConfig[_soldiersModel.GetSoldierTier(soldierID).id].currency[_soldiersModel.GetSoldierTier(soldierID).startRank]);
            // Selection happens whether or not the player can afford the unlock.
            Dispatcher.Dispatch(new SoldierEvent(SoldierEvent.SELECT_SOLDIER, soldierID));

            if (_playerModel.CanAfford(price.itemId, price.amount))
            {
                // When affordable, the unlock event and the switch to state 4 are dispatched.
                // Otherwise only the state change to 5 is dispatched.
                Dispatcher.Dispatch(new SoldierEvent(SoldierEvent.UNLOCK_SOLDIER, soldierID));
                Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, 4));
            }
            else
            {
                Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, 5));
            }
        }

        private void OnSortByPowerButtonClick(int a)
        {
            // Sorting goes through the event. The tiles redraw when the player model's sorted IDs
            // signal fires.
            Dispatcher.Dispatch(new SortPlayerSoldiersEvent(SortPlayerSoldiersEvent.SORT_COLLECTION, SoldierSortingEnum.POWER));
        }

        private void OnSortByNameButtonClick(int a)
        {
            Dispatcher.Dispatch(new SortPlayerSoldiersEvent(SortPlayerSoldiersEvent.SORT_COLLECTION, SoldierSortingEnum.NAME));
        }

        private void OnFilterButtonClick(int a)
        {
            // The filter popup sequence is pushed with no opened callback.
            PopupManager.instance.PushSequence(10, 2, 1, 15, null);
        }
    }
}
