/*
 * Shows the selected soldier's sheet (header, abilities, weapon, rank token gauge, level, power
 * and gear slots) and routes its buttons to popups or dispatched events. Initialize resolves
 * services and models and wires the lock widgets, power label and header to the info-sheet popup.
 * InitializationComplete then binds the player-model signals, sets up every button's states and
 * applies the current application state. RefreshAll caches the selected soldier's config,
 * progression and tier in fields that every Refresh method and handler reads, so it has to run
 * before them. The progress handlers aim the power counter from _oldPower to the new power before
 * they refresh and play a motion sequence.
 */
using System.Collections.Generic;
using System.Text;
using Jalratix;
using ZalroZa;
using RenleTia;
using Valmetec.Event;
using ValmetecHistory.Model;
using ValmetecLang.Model;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Tool;
using CyneTor.Type;
using CyneTor.Widget;
using UnityEngine;
using UnityEngine.UI;
using CyneTor.Type.Enum;

namespace CyneTor.View
{
    /// <summary>
    /// Unity view whose inspector-assigned widgets are filled from the soldier, player and item
    /// models, and redrawn whenever the application state, the selected soldier or that soldier's
    /// progression changes.
    /// </summary>
    public class SoldierSheetView : Valmetec.View.AbstractView
    {
        #region fields

        /// <summary>
        /// Root of the whole sheet. ApplicationStateChangedHandler toggles it, and
        /// SelectedSoldierChangedHandler uses its activeSelf to decide whether to redraw.
        /// </summary>
        [SerializeField]
        private GameObject _root;

        /// <summary>
        /// Shows the progression's power only for unlocked soldiers; its child button opens the
        /// info sheet on tab 2.
        /// </summary>
        [SerializeField]
        private CustomText _power;

        [SerializeField]
        private CustomText _weaponName;

        [SerializeField]
        private CustomText _traitName;

        [SerializeField]
        private CustomText _traitDescription;

        [SerializeField]
        private CustomText _level;

        [SerializeField]
        private CustomText _levelTitle;

        /// <summary>
        /// Shows "tokens, separator, next rank cost", or the max label once the rank cap is
        /// reached.
        /// </summary>
        [SerializeField]
        private CustomText _tokenAmount;

        /// <summary>
        /// Roman numeral of gearLevel + 1, so gear level 0 shows as I.
        /// </summary>
        [SerializeField]
        private CustomText _gearLevel;

        [SerializeField]
        private Image _weaponImage;

        /// <summary>
        /// Filled with tokens held divided by next rank cost, or 1 at max rank.
        /// </summary>
        [SerializeField]
        private Image _rankGauge;

        [SerializeField]
        private Image _tokenImage;

        [SerializeField]
        private SoldierRankWidget _soldierRank;

        [SerializeField]
        private SoldierSheetHeaderWidget _headerWidget;

        // Lock Feedback
        [SerializeField]
        private LockWidget _activeLockWidget;

        [SerializeField]
        private LockWidget _passiveLockWidget;

        [SerializeField]
        private LockWidget _leaderLockWidget;

        [SerializeField]
        private LockWidget _traitLockWidget;

        /// <summary>
        /// Shown over the sheet whenever the current soldier is not unlocked.
        /// </summary>
        [SerializeField]
        private LockWidget _screenLockWidget;

        // Switch controls
        [SerializeField]
        private SF_StandardButton _findButton;

        [SerializeField]
        private SF_StandardButton _trainButton;

        /// <summary>
        /// Shown in place of _findButton once the player holds enough tokens for the next rank and
        /// the soldier is below the rank cap.
        /// </summary>
        [SerializeField]
        private SF_TitlePriceButton _rankUpButton;

        [SerializeField]
        private SF_StandardIconButton _changeWeaponButton;

        [SerializeField]
        private SF_BasicButton _upgradeModsButton;

        /// <summary>
        /// Entries 0 and 1 take the soldier's first two ability configs. Entry 2's parent object is
        /// shown only for leader soldiers.
        /// </summary>
        [SerializeField]
        private AbilityWidget[] _abilityWidgets;

        /// <summary>
        /// Indexed 0 to SoldiersModel.MOD_SLOT_COUNT - 1 by RefreshGearsProgression, so it needs at
        /// least that many entries; each button's index is set to its array position.
        /// </summary>
        [SerializeField]
        private GearButton[] _gearButtons;

        [Header("Motion")]
        [SerializeField]
        private UIAnimationSequence _rankUpSequence;

        [SerializeField]
        private UIAnimationSequence _levelUpSequence;

        [SerializeField]
        private UIAnimationSequence _gearUpSequence;

        [SerializeField]
        private UIAnimationSequence _gearEquipSequence;

        /// <summary>
        /// Tinted with the upgrade halo color once in Initialize.
        /// </summary>
        [SerializeField]
        private Image[] _blueMotionHalos;

        /// <summary>
        /// Target fill is set by SoldierRankedUpHandler before the rank-up sequence plays.
        /// </summary>
        [SerializeField]
        private TweenFillAmount _tokenGaugeTween;

        /// <summary>
        /// Its from/to are set by each progress handler so the power label counts from the old
        /// power to the new one.
        /// </summary>
        [SerializeField]
        private TweenNumberCounter _powerCounterTween;

        /// <summary>
        /// Slot index kept between a gear button click and the popup callback, because the callback
        /// receives only the popup.
        /// </summary>
        private int _modSlotToEquip;
        /// <summary>
        /// Tab kept for InfoPopupHandler, for the same reason.
        /// </summary>
        private int _infoSheetTabToInit;
        /// <summary>
        /// Last power written to the label; it is the start value of the next power counter
        /// animation.
        /// </summary>
        private int _oldPower;

        /// <summary>
        /// Reused by RefreshXpProgression, which clears it by setting Length to 0 instead of
        /// allocating.
        /// </summary>
        private StringBuilder _stringBuilder = new StringBuilder();

        /// <summary>
        /// Tier config of the current soldier; its currency list prices each rank.
        /// </summary>
        private TierConfig _currentTierConfig;
        private SoldierConfig _currentSoldierConfig;
        /// <summary>
        /// Cached progression of the selected soldier; the handlers read it after the model signals
        /// a change.
        /// </summary>
        private SoldierProgression _currentSoldierProgress;
        /// <summary>
        /// Rebuilt in InitializationComplete; SetRankupButton writes its amount and
        /// OnRankupButtonClick reads it.
        /// </summary>
        private Price _rankUpCost;

        // Services
        private BlurService _blurService;
        private LoadAssetService _loadAssetService;
        private ValmetecLang.Service.LangService _langService;

        // Models
        private SoldiersModel _soldiersModel;
        private PlayerModel _playerModel;
        private ItemsModel _itemModel;
        /// <summary>
        /// Taken straight from the context rather than through WaitModel, like the services above.
        /// </summary>
        private ApplicationStateHistoryModel _applicationStateHistoryModel;
        private ConstantModel _constantModel;

        #endregion fields

        /// <summary>
        /// Resolves services and models and attaches click listeners. Signal bindings wait for
        /// InitializationComplete.
        /// </summary>
        public override void Initialize()
        {
            _blurService = AbstractContextAccessor.GetService<BlurService>(this);
            _loadAssetService = AbstractContextAccessor.GetService<LoadAssetService>(this);
            _langService = AbstractContextAccessor.GetService<ValmetecLang.Service.LangService>(this);

            _soldiersModel = WaitModel<SoldiersModel>();
            _playerModel = WaitModel<PlayerModel>();
            _itemModel = WaitModel<ItemsModel>();
            _applicationStateHistoryModel = AbstractContextAccessor.GetModel<ApplicationStateHistoryModel>(this);
            _constantModel = WaitModel<ConstantModel>();
            // LangModel is waited on, but its result is not kept.
            WaitModel<LangModel>();

            // The onClick listeners take an int argument; the lambdas below discard it and pass a
            // fixed info-sheet tab.
            _upgradeModsButton.onClick.AddListener(OnUpgradeGearButtonClick);

            // Active, passive and leader locks open tab 1, the power label tab 2 and the header
            // tab 0. The leader lock's button is found among its children rather than on the
            // widget itself.
            _activeLockWidget.GetComponent<SF_BasicButton>().onClick.AddListener((int _) => { OnInfoSheetClick(1); });
            _passiveLockWidget.GetComponent<SF_BasicButton>().onClick.AddListener((int _) => { OnInfoSheetClick(1); });
            _leaderLockWidget.GetComponentInChildren<SF_BasicButton>().onClick.AddListener((int _) => { OnInfoSheetClick(1); });
            _power.GetComponentInChildren<SF_BasicButton>().onClick.AddListener((int _) => { OnInfoSheetClick(2); });

            _headerWidget.GetComponent<SF_BasicButton>().onClick.AddListener((int _) => { OnInfoSheetClick(0); });


            for (int i = 0; i < _blueMotionHalos.Length; i++)
            {
                _blueMotionHalos[i].color = CustomColorHelper.SOLDIER_UPGRADE_HALO;
            }
        }

        /// <summary>
        /// Binds the player-model signals, sets up button states and then applies the current
        /// application state.
        /// </summary>
        public override void InitializationComplete()
        {
            _playerModel.soldierUnlocked.Bind(SoldierUnlocedkHandler);
            _playerModel.soldierRankUpgraded.Bind(SoldierRankedUpHandler);
            _playerModel.soldierModEquipped.Bind(GearEquipedHandler);
            _playerModel.soldierModLevelUpgraded.Bind(GearLevelUpgradedHandler);
            _playerModel.currentSoldierChanged.Bind(SelectedSoldierChangedHandler);
            _playerModel.soldierUnlockablesReached.Bind(SoldierUnlockablesReachedHandler);

            _playerModel.soldierTrained.Bind(SoldierTrainedHandler);

            // Gear button states: 1 asks where to find the gear, 2 opens the equip popup, and 0, 3
            // and 4 have no callback. RefreshGearsProgression chooses among them.
            for (int i = 0; i < _gearButtons.Length; i++)
            {
                _gearButtons[i].SetIndice(i);
                _gearButtons[i].InitButton();
                _gearButtons[i].SetState(0, null);
                _gearButtons[i].SetState(1, OnGearFindButtonClick);
                _gearButtons[i].SetState(2, OnGearCanEquipButtonClick);
                _gearButtons[i].SetState(3, null);
                _gearButtons[i].SetState(4, null);
            }

            _trainButton.InitButton();
            // States 0 and 9 both start training, and state 2 has no callback. SetTrainButton
            // chooses 9 or 0, and RefreshXpProgression chooses 2.
            string trainLabel = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "TRAIN").ToUpper();
            _trainButton.SetState(2, trainLabel, null);
            _trainButton.SetState(0, trainLabel, OnTrainButtonClick);
            _trainButton.SetState(9, trainLabel, OnTrainButtonClick);

            _findButton.InitButton();
            _findButton.SetState(0, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "FIND").ToUpper(), OnFindTokenButtonClick);

            _rankUpButton.InitButton();
            // Placeholder price of 0 until SetRankupButton refreshes it with a real cost.
            _rankUpButton.RefreshCurrency(new Price(ItemTypeEnum.SOFT_CURRENCY, 0));
            // States 9 and 6 share the same label and click handler; SetRankupButton picks between
            // them by affordability.
            _rankUpButton.SetState(9, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "RANK_UP").ToUpper(), OnRankupButtonClick);
            _rankUpButton.SetState(6, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "RANK_UP").ToUpper(), OnRankupButtonClick);
            // Only the amount changes later; the item id stays soft currency.
            _rankUpCost = new Price(ItemIdHelper.SOFT_CURRENCY_ID, 0);


            // The change-weapon button has only state 2, with no callback, and is switched into it
            // right away.
            _changeWeaponButton.InitButton();
            _changeWeaponButton.SetState(2, null);
            _changeWeaponButton.ChangeState(2);

            _applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);
            // Runs the handler once with the current state, so the sheet matches a state that was
            // entered before the binding existed.
            ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);
        }

        /// <summary>
        /// SOLDIER_SHEET redraws and shows the sheet. SOLDIER_SHEET_ACTIVATE_POPUP also triggers
        /// the rank-up action, and any other state hides the root.
        /// </summary>
        private void ApplicationStateChangedHandler(int state)
        {
            if (state == (int)ApplicationStateEnum.SOLDIER_SHEET)
            {
                RefreshAll();
                _root.SetActive(true);
            }
            else if (state == (int)ApplicationStateEnum.SOLDIER_SHEET_ACTIVATE_POPUP)
            {
                // RefreshAll must come first, because OnRankupButtonClick relies on the config and
                // _rankUpCost it sets up.
                RefreshAll();
                _root.SetActive(true);
                OnRankupButtonClick(0);
            }
            else
            {
                _root.SetActive(false);
            }
        }

        /// <summary>
        /// Chooses between the rank-up and find buttons. For example, rank 3 below the cap with 50
        /// tokens against a cost of 40 shows rank-up; 30 tokens, or rank at the cap, shows find.
        /// Locked soldiers read "activate" instead of "rank up".
        /// </summary>
        private void SetRankupButton()
        {
            if (_currentSoldierProgress.rank < _constantModel.idToConstant[ConstantIdHelper.SOLDIER_RANK_MAX] && _playerModel.GetItemQuantity(_itemModel.soldierIdToTokenId[_currentSoldierConfig.id]) >= _soldiersModel.GetNextRankTokenCost(_currentSoldierProgress))
            {
                _rankUpButton.gameObject.SetActive(true);
                _findButton.gameObject.SetActive(false);

                if (_currentSoldierProgress.unlocked)
                {
                    // Unlocked soldiers pay the next rank's entry, so rank 2 reads currency[3].
                    _rankUpCost.amount = _currentTierConfig.currency[_currentSoldierProgress.rank + 1];
                }
                else
                {
                    // Locked soldiers pay the entry of the tier's starting rank to activate.
                    _rankUpCost.amount = _currentTierConfig.currency[_currentTierConfig.startRank];
                }


                _rankUpButton.RefreshCurrency(_rankUpCost);

                // State 9 when the soft currency covers the cost, 6 otherwise; both still call
                // OnRankupButtonClick.
                if (_playerModel.CanAfford(_rankUpCost.itemId, _rankUpCost.amount))
                {
                    _rankUpButton.ChangeState(9);
                }
                else
                {
                    _rankUpButton.ChangeState(6);
                }

                if (_currentSoldierProgress.unlocked)
                {
                    _rankUpButton.RefreshTitle(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "RANK_UP").ToUpper());
                }
                else
                {
                    _rankUpButton.RefreshTitle(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "ACTIVATE").ToUpper());
                }
            }
            else
            {
                _rankUpButton.gameObject.SetActive(false);

                _findButton.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Bound to trainingInfoUpdated; the argument is ignored. For example, with level 7 and
        /// stopLevel 9, the next level 8 is within reach, so the button becomes 9 if the player can
        /// afford level 8's soft currency cost, else 0.
        /// </summary>
        private void SetTrainButton(uint a)
        {
            TrainingSolution trainingSolution = _playerModel.soldierIdToTrainingSolution[_currentSoldierProgress.soldierId];

            if (trainingSolution.stopLevel >= (_currentSoldierProgress.soldierLevel + 1) && _playerModel.CanAfford(ItemIdHelper.SOFT_CURRENCY_ID, trainingSolution.GetTrainingExpenseAtLevel(_currentSoldierProgress.soldierLevel + 1).softCurrencyCost))
            {
                _trainButton.ChangeState(9);
            }
            else
            {
                _trainButton.ChangeState(0);
            }
        }

        /// <summary>
        /// Marks the selected soldier's popup as read if it is in the unlockable list, then reloads
        /// the three cached objects that every later refresh depends on. Config, progression and
        /// tier must be set before RefreshSoldierConfig and RefreshFullSoldierProgression run.
        /// </summary>
        private void RefreshAll()
        {
            if (_playerModel.unlockableSoldierIds.Contains(_playerModel.selectedSoldierId))
            {
                Dispatcher.Dispatch(new SoldierEvent(SoldierEvent.MARK_POPUP_AS_READ, _playerModel.selectedSoldierId));
            }

            _currentSoldierConfig = _soldiersModel.GetSoldierConfigById(_playerModel.selectedSoldierId);
            _currentSoldierProgress = _playerModel.soldierIdToSoldierProgression[_playerModel.selectedSoldierId];
            _currentTierConfig = _soldiersModel.tierIdToTierConfig[_currentSoldierConfig.tierId];

            RefreshSoldierConfig();
            RefreshFullSoldierProgression();

            // All four motion sequences are skipped after a full redraw.
            _rankUpSequence.Skip();
            _levelUpSequence.Skip();
            _gearEquipSequence.Skip();
            _gearUpSequence.Skip();
        }

        /// <summary>
        /// Fills the parts that come from static config: header, ability icons, trait text, leader
        /// slot and token icon. At least two ability configs are read, and leaders also need a
        /// second trait for the leader icon.
        /// </summary>
        private void RefreshSoldierConfig()
        {
            RefreshSoldierHeader();
            _abilityWidgets[0].SetAbilityIcon(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _currentSoldierConfig.abilityConfigs[0].spritePath, AssetType.SPRITE) as Sprite, _currentSoldierConfig.abilityConfigs[0].color);
            _abilityWidgets[1].SetAbilityIcon(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _currentSoldierConfig.abilityConfigs[1].spritePath, AssetType.SPRITE) as Sprite, _currentSoldierConfig.abilityConfigs[1].color);

            if (_currentSoldierConfig.traits.Count > 0)
            {
                _traitName.text = _currentSoldierConfig.traits[0].name.ToUpper();
                _traitDescription.text = _currentSoldierConfig.traits[0].description;
            }

            // The leader ability slot is visible only for leader soldiers.
            _abilityWidgets[2].transform.parent.gameObject.SetActive(_currentSoldierConfig.isLeader);


            if (_currentSoldierConfig.isLeader)
            {
                _abilityWidgets[2].SetAbilityIcon(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _currentSoldierConfig.traits[1].icon, AssetType.SPRITE) as Sprite, CustomColorHelper.PUR_WHITE);
            }

            // The token icon is found by soldier id, then token item id, then item config.
            _tokenImage.sprite = _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemModel.itemIdToItemConfig[_itemModel.soldierIdToTokenId[_currentSoldierConfig.id]].iconPath, AssetType.SPRITE) as Sprite;

        }

        /// <summary>
        /// Redraws every progression-dependent part. The rank refresh runs in direct mode, so the
        /// gauge and power label are set immediately rather than animated.
        /// </summary>
        private void RefreshFullSoldierProgression()
        {
            _screenLockWidget.SetLockFeedback(!_currentSoldierProgress.unlocked);
            RefreshWeaponProgression();
            RefreshRankProgression(true);
            RefreshXpProgression();
            RefreshAbilityProgression();
            RefreshPowerProgression();
            RefreshGearsProgression();
        }

        /// <summary>
        /// A locked soldier's power is not written, and _oldPower is left as it was. Otherwise
        /// _oldPower follows the label, so the next handler animates from the shown value.
        /// </summary>
        private void RefreshPowerProgression()
        {
            if (_currentSoldierProgress.unlocked)
            {
                _power.text = _currentSoldierProgress.power.ToString();
                _oldPower = _currentSoldierProgress.power;
            }
        }

        /// <summary>
        /// The active lock shows whenever the soldier is locked. Passive and trait also need their
        /// unlockable, and leader needs both isLeader and its unlockable.
        /// </summary>
        private void RefreshAbilityProgression()
        {
            _activeLockWidget.SetLockFeedback(!_currentSoldierProgress.unlocked);
            _passiveLockWidget.SetLockFeedback(!_currentSoldierProgress.unlocked || !_playerModel.HasSoldierUnlockable(UnlockableTypeEnum.ABILITY_PASSIVE_ONE, _currentSoldierProgress.soldierId));
            _traitLockWidget.SetLockFeedback(!_currentSoldierProgress.unlocked || !_playerModel.HasSoldierUnlockable(UnlockableTypeEnum.TRAIT_ONE, _currentSoldierProgress.soldierId));
            _leaderLockWidget.SetLockFeedback(!_currentSoldierProgress.unlocked || !_currentSoldierConfig.isLeader || !_playerModel.HasSoldierUnlockable(UnlockableTypeEnum.ABILITY_LEADER_ONE, _currentSoldierProgress.soldierId));
        }

        /// <summary>
        /// With direct true, the gauge and power are set at once. SoldierRankedUpHandler passes
        /// false so the tokens gauge tween and power counter can animate them instead. A locked
        /// soldier shows rank 0.
        /// </summary>
        private void RefreshRankProgression(bool direct)
        {
            int rank = _currentSoldierProgress.unlocked ? _currentSoldierProgress.rank : 0;
            _soldierRank.SetRank(_currentSoldierProgress.unlocked, rank);

            SetRankupButton();

            // At or above the cap the token text shows the max label and the gauge is full.
            if (_currentSoldierProgress.rank >= _constantModel.idToConstant[ConstantIdHelper.SOLDIER_RANK_MAX])
            {
                _tokenAmount.text = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "LABEL_MAX").ToUpper();
                if (direct)
                {
                    _rankGauge.fillAmount = 1;
                    RefreshPowerProgression();
                }
            }
            else
            {
                int tokens = _playerModel.GetItemQuantity(_itemModel.soldierIdToTokenId[_currentSoldierConfig.id]);
                int rankupCost = _soldiersModel.GetNextRankTokenCost(_currentSoldierProgress);

                // For example, 12 tokens and a cost of 20 give "12", the separator, then "20".
                _tokenAmount.text = tokens + KeywordHelper.SEPARATOR + rankupCost;

                if (direct)
                {
                    // The float cast avoids integer division; 12 / 20 fills 0.6 instead of 0.
                    _rankGauge.fillAmount = (float)tokens / rankupCost;
                    RefreshPowerProgression();
                }
            }
        }

        /// <summary>
        /// Builds the level title and number, then sets up the train button. The title gains " MAX"
        /// only when the level equals the PLAYER_MAX_LEVEL constant.
        /// </summary>
        private void RefreshXpProgression()
        {
            _stringBuilder.Length = 0;
            _stringBuilder.Append(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "LABEL_LEVEL").ToUpper());
            if (_currentSoldierProgress.soldierLevel == _constantModel.idToConstant[ConstantIdHelper.PLAYER_MAX_LEVEL])
            {
                _stringBuilder.Append(" ").Append(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "LABEL_MAX").ToUpper());
            }
            _levelTitle.text = _stringBuilder.ToString();
            _level.text = string.Empty + _currentSoldierProgress.soldierLevel;



            // Unbinding first keeps SetTrainButton bound only once, however often this refresh
            // runs.
            if (_playerModel.trainingInfoUpdated.HasCallback(SetTrainButton))
            {
                _playerModel.trainingInfoUpdated.Unbind(SetTrainButton);
            }
            _playerModel.trainingInfoUpdated.Bind(SetTrainButton);
            // A locked soldier, or one already at or above the player's level (10 against 10,
            // say), gets state 2 at once. Otherwise a TRAINING_INFO request is dispatched, and
            // SetTrainButton sets the state when trainingInfoUpdated fires.
            if (!_currentSoldierProgress.unlocked || _currentSoldierProgress.soldierLevel >= _playerModel.playerLevel)
            {
                _trainButton.ChangeState(2);
            }
            else
            {
                Dispatcher.Dispatch(new SoldierEvent(SoldierEvent.TRAINING_INFO, _playerModel.selectedSoldierId));
            }

            RefreshPowerProgression();
        }

        /// <summary>
        /// Only the first listed weapon is shown; with no weapons, the name and image are not
        /// touched.
        /// </summary>
        private void RefreshWeaponProgression()
        {
            if (_currentSoldierConfig.weapons.Count > 0)
            {
                ItemConfig weaponConfig = _itemModel.itemIdToItemConfig[_currentSoldierConfig.weapons[0].weaponId];
                _weaponName.text = weaponConfig.name.ToUpper();
                _weaponImage.sprite = _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, weaponConfig.iconPath, AssetType.SPRITE) as Sprite;
            }

            RefreshPowerProgression();
        }

        /// <summary>
        /// Picks each slot's state in order. Locked soldier gives 0; equipped bit gives 4 with the
        /// gear icon; gear owned but level too low gives 3 with a faded add icon; owned and level
        /// met gives 2; not owned gives 1 with a find icon.
        /// </summary>
        private void RefreshGearsProgression()
        {

            _gearLevel.text = (_currentSoldierProgress.gearLevel + 1).ToRoman();
            bool canUpgrade = _currentSoldierProgress.CanUpgradeModLevel();
            // The upgrade button is visible only when the progression reports that the mod level
            // can go up.
            _upgradeModsButton.gameObject.SetActive(canUpgrade);

            var gearId = uint.MaxValue;
            for (int i = 0; i < SoldiersModel.MOD_SLOT_COUNT; i++)
            {
                // Slot configs are indexed first by gear level, then by slot, so the shown gear
                // changes with each gear level.
                gearId = _currentSoldierConfig.soldierModLevelToSoldierModSlotConfig[_currentSoldierProgress.gearLevel][i].gearItemId;

                if (!_currentSoldierProgress.unlocked)
                {
                    _gearButtons[i].ChangeState(0);
                    continue;
                }

                // slotEquipped is a bit mask. For 0b0101, slots 0 and 2 are equipped, and slot 1
                // falls through to the ownership checks.
                if ((_currentSoldierProgress.slotEquipped & (1 << i)) != 0)
                {
                    _gearButtons[i].RefreshIcon(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemModel.itemIdToItemConfig[gearId].iconPath, AssetType.SPRITE) as Sprite, Color.white, gearId);
                    _gearButtons[i].ChangeState(4);
                }
                else if (_playerModel.GetItemQuantity(gearId) > 0)
                {
                    // For example, a slot requiring level 20 shows state 3 for an owned item while
                    // the soldier is level 15.
                    if (_currentSoldierProgress.soldierLevel < _currentSoldierConfig.soldierModLevelToSoldierModSlotConfig[_currentSoldierProgress.gearLevel][i].levelRequired)
                    {
                        _gearButtons[i].ChangeState(3);
                        _gearButtons[i].RefreshIcon(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, PathHelper.ICON_ADD, AssetType.SPRITE) as Sprite, CustomColorHelper.FADING_YELLOW, 0);
                    }
                    else
                    {
                        _gearButtons[i].ChangeState(2);
                        _gearButtons[i].RefreshIcon(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, PathHelper.ICON_ADD, AssetType.SPRITE) as Sprite, Color.black, 0);
                    }
                }
                else
                {
                    _gearButtons[i].ChangeState(1);
                    _gearButtons[i].RefreshIcon(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, PathHelper.ICON_FIND, AssetType.SPRITE) as Sprite, Color.black, 0);
                }
            }
        }

        /// <summary>
        /// Header text and icons come from the soldier's name, sub-role, expertise, faction and
        /// role lookups.
        /// </summary>
        private void RefreshSoldierHeader()
        {
            _headerWidget.SetHeader(_currentSoldierConfig.fullName.ToUpper(), _soldiersModel.GetSoldierSubRole(_currentSoldierConfig.id).name.ToUpper(), _soldiersModel.GetSoldierExpertise(_currentSoldierConfig.id).name.ToUpper(), _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _soldiersModel.GetSoldierFaction(_currentSoldierConfig.id).icon, AssetType.SPRITE) as Sprite, _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _soldiersModel.GetSoldierRole(_currentSoldierConfig.id).icon, AssetType.SPRITE) as Sprite);
        }

        #region popups

        /// <summary>
        /// info sheet
        /// </summary>
        private void OnInfoSheetClick(int initialTab = 0)
        {
            // The tab is stored in a field because the popup callback receives only the popup.
            _infoSheetTabToInit = initialTab;

            // InfoPopupHandler is called with the pushed popup so it can open the stored tab.
            PopupManager.instance.PushSequence(2, 3, 1, 8, InfoPopupHandler);
        }

        /// <summary>
        /// A direct cast, so any popup of another type throws InvalidCastException here.
        /// </summary>
        private void InfoPopupHandler(AbstractPopupView popup)
        {
            ((SoldierInfoSheetPopup)popup).ForceOpen(_infoSheetTabToInit);
        }

        private void CloseCurrentConfirmPopup(AbstractPopupView popup)
        {
            popup.currentSequence.PopView();
            popup.currentSequence.StopSequence();
        }

        /// <summary>
        /// unlock the soldier, or open the RankUp popup
        /// </summary>
        private void OnRankupButtonClick(int a)
        {
            if (!_playerModel.HasSoldier(_currentSoldierConfig.id) && _playerModel.CanAfford(_rankUpCost.itemId, _rankUpCost.amount))
            {
                Dispatcher.Dispatch(new SoldierEvent(SoldierEvent.UNLOCK_SOLDIER, _currentSoldierConfig.id));
            }
            else
            {
                PopupManager.instance.PushSequence(1, 1, 1, 5, null);
            }
        }

        /// <summary>
        /// ask where to find the soldier's tokens
        /// </summary>
        private void OnFindTokenButtonClick(int a)
        {
            // Asks for sources of the current soldier's token item.
            Dispatcher.Dispatch(new ItemEvent(ItemEvent.FIND_ITEM, _itemModel.soldierIdToTokenId[_currentSoldierConfig.id]));
        }


        /// <summary>
        /// open Train popup
        /// </summary>
        private void OnTrainButtonClick(int a)
        {
            // Bound to train button states 0 and 9.
            PopupManager.instance.PushSequence(1, 1, 1, 1, null);
        }

        /// <summary>
        /// Equiped, open Gear details popup
        /// </summary>
        private void OnGearEquipedButtonClick(int gearSlot)
        {
            _modSlotToEquip = gearSlot;
            PopupManager.instance.PushSequence(1, 1, 1, 17, DetailsGearPopupHandler);
        }

        private void DetailsGearPopupHandler(AbstractPopupView popup)
        {
            GearEquipConfirmPopup gearEquipPopup = (GearEquipConfirmPopup)popup;
            gearEquipPopup.SetPopup(_modSlotToEquip);
        }

        /// <summary>
        /// ask where to find the gear
        /// </summary>
        private void OnGearFindButtonClick(int gearSlot)
        {
            // Looks up the gear item for this slot at the soldier's current gear level, the same
            // item RefreshGearsProgression showed.
            Dispatcher.Dispatch(new ItemEvent(ItemEvent.FIND_ITEM, _currentSoldierConfig.soldierModLevelToSoldierModSlotConfig[_currentSoldierProgress.gearLevel][gearSlot].gearItemId));
        }

        /// <summary>
        /// open GearCanEquip popup
        /// </summary>
        private void OnGearCanEquipButtonClick(int gearSlot)
        {
            // Stored for EquipGearPopupHandler, which runs once the popup is pushed.
            _modSlotToEquip = gearSlot;

            PopupManager.instance.PushSequence(1, 1, 1, 11, EquipGearPopupHandler);
        }

        /// <summary>
        /// Passes the stored slot to the equip confirmation popup; a popup of another type fails
        /// the cast.
        /// </summary>
        private void EquipGearPopupHandler(AbstractPopupView popup)
        {
            GearEquipConfirmPopup gearEquipPopup = (GearEquipConfirmPopup)popup;
            gearEquipPopup.SetPopup(_modSlotToEquip);
        }


        /// <summary>
        /// Bound in Initialize to _upgradeModsButton, which is visible only when the mod level can
        /// be upgraded.
        /// </summary>
        private void OnUpgradeGearButtonClick(int a)
        {
            PopupManager.instance.PushSequence(1, 1, 1, 12, null);
        }


        #endregion popups

        #region handlers
        /// <summary>
        /// Ignored unless the state is exactly SOLDIER_SHEET and the event is for the selected
        /// soldier. It redraws only the lock widgets, and only for the four ability or trait
        /// unlockable types.
        /// </summary>
        private void SoldierUnlockablesReachedHandler(uint soldierId, List<UnlockableTypeEnum> unlockables)
        {
            if (_applicationStateHistoryModel.currentStateId != (int)ApplicationStateEnum.SOLDIER_SHEET || soldierId != _playerModel.selectedSoldierId)
            {
                return;
            }

            if (unlockables.Contains(UnlockableTypeEnum.ABILITY_ACTIVE_ONE) || unlockables.Contains(UnlockableTypeEnum.ABILITY_PASSIVE_ONE) || unlockables.Contains(UnlockableTypeEnum.ABILITY_LEADER_ONE) || unlockables.Contains(UnlockableTypeEnum.TRAIT_ONE))
            {
                RefreshAbilityProgression();
            }
        }

        /// <summary>
        /// Redraws the whole sheet whatever soldier id is passed.
        /// </summary>
        private void SoldierUnlocedkHandler(uint soldierId)
        {
            RefreshAll();
        }

        /// <summary>
        /// A hidden sheet is not redrawn here; it is redrawn when a sheet state is entered.
        /// </summary>
        public void SelectedSoldierChangedHandler(uint a)
        {
            if (_root.activeSelf)
            {
                RefreshAll();
            }
        }

        /// <summary>
        /// The counter start is read from _oldPower before any refresh can overwrite it. The gauge
        /// target is the new token ratio, or full at the cap.
        /// </summary>
        private void SoldierRankedUpHandler(uint soldierId)
        {
            _powerCounterTween.from = _oldPower;
            _powerCounterTween.to = _currentSoldierProgress.power;
            _oldPower = _currentSoldierProgress.power;

            if (_currentSoldierProgress.rank >= _constantModel.idToConstant[ConstantIdHelper.SOLDIER_RANK_MAX])
            {
                _tokenGaugeTween.to = 1;
            }
            else
            {
                int tokens = _playerModel.GetItemQuantity(_itemModel.soldierIdToTokenId[_currentSoldierConfig.id]);
                int rankupCost = _soldiersModel.GetNextRankTokenCost(_currentSoldierProgress);
                // For example, 5 tokens left against a next cost of 30 aims the gauge at about
                // 0.167.
                _tokenGaugeTween.to = (float)tokens / rankupCost;
            }

            // Indirect mode leaves the gauge fill and power label to the animations.
            RefreshRankProgression(false);

            TweakPowerSequenceDelay(0.5f);
            _rankUpSequence.PlayForward(false);
        }

        /// <summary>
        /// RefreshGearsProgression does not touch the power label, so the counter animation shows
        /// the change.
        /// </summary>
        private void GearEquipedHandler(uint a)
        {
            _powerCounterTween.from = _oldPower;
            _powerCounterTween.to = _currentSoldierProgress.power;
            _oldPower = _currentSoldierProgress.power;

            RefreshGearsProgression();

            TweakPowerSequenceDelay(0.2f);
            _gearEquipSequence.PlayForward(false);
        }

        /// <summary>
        /// Same steps as the equip handler, with a 0.4 second delay and the gear-up sequence.
        /// </summary>
        private void GearLevelUpgradedHandler(uint a)
        {
            _powerCounterTween.from = _oldPower;
            _powerCounterTween.to = _currentSoldierProgress.power;
            _oldPower = _currentSoldierProgress.power;

            RefreshGearsProgression();

            TweakPowerSequenceDelay(0.4f);
            _gearUpSequence.PlayForward(false);
        }

        /// <summary>
        /// The counter targets must be set before RefreshAll, which writes the power label and
        /// _oldPower itself. RefreshAll also skips running sequences before the level-up sequence
        /// starts.
        /// </summary>
        private void SoldierTrainedHandler(uint soldierId)
        {
            _powerCounterTween.from = _oldPower;
            _powerCounterTween.to = _currentSoldierProgress.power;
            _oldPower = _currentSoldierProgress.power;
            RefreshAll();

            TweakPowerSequenceDelay(0.3f);
            _levelUpSequence.PlayForward(false);
        }

        #endregion handlers

        /// <summary>
        /// Always edits the nested tweens of _gearEquipSequence. The first tween of clip 0 gets
        /// newDelay, and the other three get newDelay + 1.2, so 0.5 gives 0.5 and 1.7. Both clips
        /// must be UIAnimationSequence with two AbstractTween clips, or the as-cast yields null and
        /// the assignment throws.
        /// </summary>
        private void TweakPowerSequenceDelay(float newDelay)
        {
            ((_gearEquipSequence.clips[0] as UIAnimationSequence).clips[0] as AbstractTween).delay = newDelay;
            ((_gearEquipSequence.clips[0] as UIAnimationSequence).clips[1] as AbstractTween).delay = newDelay + 1.2f;

            ((_gearEquipSequence.clips[1] as UIAnimationSequence).clips[0] as AbstractTween).delay = newDelay + 1.2f;
            ((_gearEquipSequence.clips[1] as UIAnimationSequence).clips[1] as AbstractTween).delay = newDelay + 1.2f;
        }
    }
}
