/*
 * Drives a popup that lets the player auto-complete ("simulate") the current campaign or event
 * mission one, three or as many times as they can afford, and then shows the rewards. The popup's
 * refresh signal runs RefreshAll, which picks the mission for the selected game mode and then
 * rebuilds the currency headers, clear buttons, attempt counter, shortage notice, reward list and
 * timer in that order. Later steps read state that earlier steps set, such as _maxNumberAutoWin
 * and _currentMissingCurrency. A click dispatches a simulate event, waits once on the player
 * model's simulateMissionEnded signal, and refreshes with rewards shown. Closing unbinds the clock
 * and may switch application state or queue a soldier popup.
 */
using ZalroZa;
using RenleTia;
using Valmetec.View;
using ValmetecHistory.Event;
using ValmetecHistory.Model;
using ValmetecLang.Model;
using ValmetecLang.Service;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Tool;
using CyneTor.Type;
using CyneTor.Widget;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.View
{
    public class SimulationPopupView : AbstractView
    {
        public override void Initialize()
        {
            // Some dependencies come through GetModel and others through WaitModel. The LangModel
            // result is discarded, so that call only matters for whatever WaitModel does itself.
            _eventModel = GetModel<EventModel>();
            _campaignModel = GetModel<CampaignModel>();
            _playerModel = WaitModel<PlayerModel>();
            _itemsModel = WaitModel<ItemsModel>();
            _constantModel = WaitModel<ConstantModel>();
            _rewardModel = GetModel<RewardModel>();
            _itemLocatorModel = GetModel<ItemLocatorModel>();
            _applicationStateHistoryModel = GetModel<ApplicationStateHistoryModel>();
            _loadAssetService = GetService<LoadAssetService>();
            _metaClockService = GetService<MetaClockService>();
            _langService = GetService<LangService>();
            _checkSoldierUpgradeService = GetService<CheckSoldierUpgradeService>();
            WaitModel<LangModel>();
            _rewardList.Init(true, true);
        }

        
        public override void InitializationComplete()
        {
            // Every popup refresh rebuilds the whole view through RefreshAll. Closing runs the
            // cleanup in ClosePopup.
            _popup.onRefresh.Bind(RefreshAll);
            _popup.onClose.Bind(ClosePopup);
            _clearButton1.InitButton();
            _clearButton3.InitButton();
            _clearButtonMax.InitButton();
            // The fixed buttons take the localized AUTO_QUANTITIES template with {:Quantity}
            // replaced by their count. The max button's title is filled later by
            // RefreshClearButtons because its count changes.
            StringBuilder buttonTextBuilder = new StringBuilder(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "AUTO_QUANTITIES"));
            buttonTextBuilder = buttonTextBuilder.Replace("{:Quantity}", "1");
            // State 3 is the "clear" state for all three buttons. Its delegate ignores the int the
            // button passes and uses a fixed count.
            _clearButton1.SetState(3, buttonTextBuilder.ToString().ToUpper(), delegate(int a)
            {
                OnClearButtonClick(1);
            });
            _clearButton1.ChangeState(3);
            buttonTextBuilder = new StringBuilder(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "AUTO_QUANTITIES"));
            buttonTextBuilder = buttonTextBuilder.Replace("{:Quantity}", "3");
            _clearButton3.SetState(3, buttonTextBuilder.ToString().ToUpper(), delegate(int a)
            {
                OnClearButtonClick(3);
            });
            _clearButton3.ChangeState(3);
            // The delegate reads _maxNumberAutoWin when it is clicked, not when it is created, so
            // it uses the value from the latest RefreshClearButtons.
            _clearButtonMax.SetState(3, string.Empty, delegate(int a)
            {
                OnClearButtonClick(_maxNumberAutoWin);
            });
            // The max button has two more states. State 10 is wired to the daily-completion reset,
            // and state 2 has no callback. RefreshNbRemainingAttempts switches to one of these
            // when no attempts remain.
            _clearButtonMax.SetState(10, string.Empty, OnRefreshButtonClick);
            ((SF_AbstractStateButton)_clearButtonMax).SetState(2, string.Empty, null);
            _clearButtonMax.ChangeState(3);
        }

        
        private bool isEvent()
        {
            return _playerModel.selectedGameModeEnum == GameModeEnum.EVENT;
        }

        
        private bool isPVE()
        {
            return _playerModel.selectedGameModeEnum == GameModeEnum.CAMPAIGN;
        }

        
        /// <summary>
        /// The step order matters. RefreshNotEnough reads _maxNumberAutoWin from
        /// RefreshClearButtons. RefreshNbRemainingAttempts can override the max button after
        /// RefreshClearButtons sets it to state 3. RefreshTimer reads _currentMissingCurrency from
        /// RefreshNotEnough.
        /// </summary>
        private void RefreshAll()
        {
            // The HasCallback guard keeps repeated refreshes from binding RefreshTimer to the
            // clock more than once. ClosePopup unbinds it.
            if (!_metaClockService.clockTicked.HasCallback(RefreshTimer))
            {
                _metaClockService.clockTicked.Bind(RefreshTimer);
            }
            // If the mode is neither event nor campaign, _currentMission keeps its previous value.
            if (isEvent())
            {
                _currentMission = _eventModel.currentMissionConfig;
            }
            else if (isPVE())
            {
                _currentMission = _campaignModel.currentMissionConfig;
            }
            StringBuilder missionBuilder = new StringBuilder(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "MISSION").ToUpper());
            missionBuilder.Append(" ").Append(_currentMission.name);
            _missionName.text = missionBuilder.ToString().ToUpper();
            _description.text = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "DESCRIPTION_SIMULATE").ToUpper();
            RefreshCurrencyHeaders();
            RefreshClearButtons();
            RefreshNbRemainingAttempts();
            RefreshNotEnough();
            RefreshRewards();
            RefreshTimer();
        }

        
        /// <summary>
        /// Shows the shortage layout only when no simulation is affordable and the mission has no
        /// attempt limit. It checks energy first, so energy is reported even when the simulation
        /// currency is also short. It records the missing item in _currentMissingCurrency for
        /// RefreshTimer.
        /// </summary>
        private void RefreshNotEnough()
        {
            // A limited mission with zero affordable runs leaves the layout as it is here. The
            // attempt counter and max button from RefreshNbRemainingAttempts stay visible.
            if (_maxNumberAutoWin == 0 && !NeedsRemainingAttempts())
            {
                _notEnoughCurrencyIcon.gameObject.SetActive(true);
                _notEnoughTitle.gameObject.SetActive(true);
                _description.gameObject.SetActive(false);
                _subtitle.gameObject.SetActive(false);
                _remainingAttempts.gameObject.SetActive(false);
                StringBuilder notEnoughText = new StringBuilder(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "NOT_ENOUGH_ITEM"));
                // Example: 4 energy against an entry price of 6 takes this branch and shows the
                // energy name, icon and refill description.
                if (_playerModel.GetItemQuantity(ItemIdHelper.ENERGY_ID) < _currentMission.entryPrice.amount)
                {
                    _currentMissingCurrency = ItemIdHelper.ENERGY_ID;
                    notEnoughText = notEnoughText.Replace("{:ItemName}", _langService.GetText(_langService.LoadFileFromName("Item/Info"), _itemsModel.itemIdToItemConfig[_currentMissingCurrency].nameKey));
                    _notEnoughTitle.text = notEnoughText.ToString().ToUpper();
                    // Only the energy case shows _notEnoughDescription, which RefreshTimer fills
                    // with a countdown. The simulation-currency case hides it.
                    _notEnoughDescription.gameObject.SetActive(true);
                    _notEnoughCurrencyIcon.sprite = (_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemsModel.itemIdToItemConfig[ItemIdHelper.ENERGY_ID].iconPath, AssetType.SPRITE) as Sprite);
                    return;
                }
                if (_playerModel.GetItemQuantity(ItemIdHelper.SIMULATE_CURRENCY_ID) < _currentMission.simulationPrice.amount)
                {
                    _currentMissingCurrency = ItemIdHelper.SIMULATE_CURRENCY_ID;
                    _notEnoughDescription.gameObject.SetActive(false);
                    notEnoughText = notEnoughText.Replace("{:ItemName}", _langService.GetText(_langService.LoadFileFromName("Item/Info"), _itemsModel.itemIdToItemConfig[_currentMissingCurrency].nameKey));
                    _notEnoughTitle.text = notEnoughText.ToString().ToUpper();
                    _notEnoughCurrencyIcon.sprite = (_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemsModel.itemIdToItemConfig[ItemIdHelper.SIMULATE_CURRENCY_ID].iconPath, AssetType.SPRITE) as Sprite);
                    return;
                }
            }
            else
            {
                // _currentMissingCurrency is not cleared here, so RefreshTimer keeps updating the
                // hidden description until ClosePopup resets it.
                _notEnoughCurrencyIcon.gameObject.SetActive(false);
                _notEnoughDescription.gameObject.SetActive(false);
                _notEnoughTitle.gameObject.SetActive(false);
                _description.gameObject.SetActive(true);
                _subtitle.gameObject.SetActive(true);
            }
        }

        
        /// <summary>
        /// Computes attempts left today and writes the REMAINING_ATTEMPTS text. When a limited
        /// mission has zero left, the max button becomes a countdown to the next midnight and
        /// offers a paid reset.
        /// </summary>
        private void RefreshNbRemainingAttempts()
        {
            StringBuilder remainingAttemptsBuilder = new StringBuilder(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "REMAINING_ATTEMPTS"));
            if (isEvent())
            {
                // Event missions delegate the count to CampaignHelper. Campaign missions subtract
                // today's completions from the hard-mission limit constant, e.g. limit 3 with 1
                // completion gives 2.
                _remainingAttemptsValue = CampaignHelper.GetNbAttemptPossible(_playerModel, _eventModel, _currentMission.missionId);
            }
            else if (isPVE())
            {
                // This indexes missionIdToDailyCompletion directly, so the mission id must already
                // be a key in that dictionary.
                _remainingAttemptsValue = (int)_constantModel.idToConstant[ConstantIdHelper.MISSION_HARD_COMPLETION_LIMIT] - _playerModel.missionIdToDailyCompletion[_currentMission.missionId];
            }
            remainingAttemptsBuilder = remainingAttemptsBuilder.Replace("{:RemainingAttempts}", _remainingAttemptsValue.ToString().ToUpper());
            _remainingAttempts.text = remainingAttemptsBuilder.ToString().ToUpper();
            if (NeedsRemainingAttempts())
            {
                _remainingAttempts.gameObject.SetActive(true);
                // This branch runs after RefreshClearButtons has put the max button in state 3. It
                // overrides that button's state, title and price.
                if (_remainingAttemptsValue == 0)
                {
                    _description.text = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "REMAINING_REFRESH_INFO");
                    DateTime refreshTime = DateTime.Today.AddDays(1);
                    // Seconds until local midnight. At 22:30 this is 5400, which SecondToTime
                    // formats for the button title.
                    remainingAttemptsBuilder = new StringBuilder(StringFormatHelper.SecondToTime((int)(refreshTime - DateTime.Now).TotalSeconds));
                    // The PVE_ENERGY_REGEN constant serves as both the affordability threshold and
                    // the displayed hard-currency price. If the player is short, state 2 shows the
                    // price with no action. Otherwise state 10 triggers OnRefreshButtonClick.
                    if (_playerModel.itemIdToQuantity[ItemIdHelper.HARD_CURRENCY_ID] < (int)_constantModel.idToConstant[ConstantIdHelper.PVE_ENERGY_REGEN])
                    {
                        _clearButtonMax.ChangeState(2);
                    }
                    else
                    {
                        _clearButtonMax.ChangeState(10);
                    }
                    _clearButtonMax.RefreshTitle(remainingAttemptsBuilder.ToString().ToUpper());
                    _clearButtonMax.RefreshCurrencies(new Price[]
                    {
                        new Price(ItemTypeEnum.HARD_CURRENCY, (int)_constantModel.idToConstant[ConstantIdHelper.PVE_ENERGY_REGEN])
                    });
                    _clearButtonMax.gameObject.SetActive(true);
                    return;
                }
            }
            else
            {
                _remainingAttempts.gameObject.SetActive(false);
            }
        }

        
        /// <summary>
        /// True for campaign missions whose chapter type is HARD, and for event missions whose
        /// config has a completionLimit other than int.MinValue. Both RefreshNbRemainingAttempts
        /// and RefreshNotEnough use it.
        /// </summary>
        private bool NeedsRemainingAttempts()
        {
            return (isPVE() && _campaignModel.chapterIdToChapterConfig[_campaignModel.missionIdToMissionConfig[_currentMission.missionId].chapterId].type == MissionTypeEnum.HARD) || (isEvent() && _eventModel.currentConfig.completionLimit != int.MinValue);
        }

        
        /// <summary>
        /// _maxNumberAutoWin is the smaller of the runs the player can afford and the runs the
        /// mission still allows. The helper overloads differ only in which models they read.
        /// </summary>
        private void RefreshClearButtons()
        {
            StringBuilder numbersOfAvailableSimulationsBuilder = new StringBuilder(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "AUTO_QUANTITIES"));
            if (isEvent())
            {
                _maxNumberAutoWin = Math.Min(CampaignHelper.GetNbAutoWinPossible(_playerModel, _eventModel, _currentMission.missionId), CampaignHelper.GetNbMissionsPossible(_playerModel, _eventModel, _currentMission.missionId));
            }
            else if (isPVE())
            {
                _maxNumberAutoWin = Math.Min(CampaignHelper.GetNbAutoWinPossible(_playerModel, _campaignModel, _itemsModel, _constantModel, _currentMission.missionId), CampaignHelper.GetNbMissionsPossible(_playerModel, _campaignModel, _itemsModel, _constantModel, _currentMission.missionId));
            }
            numbersOfAvailableSimulationsBuilder = numbersOfAvailableSimulationsBuilder.Replace("{:Quantity}", _maxNumberAutoWin.ToString().ToUpper());
            // This resets the max button to its clear state on every refresh, undoing any
            // countdown state from an earlier pass before RefreshNbRemainingAttempts decides
            // again.
            _clearButtonMax.ChangeState(3);
            _clearButtonMax.RefreshTitle(numbersOfAvailableSimulationsBuilder.ToString().ToUpper());
            // A quick button is shown only when the max exceeds its count, so it never duplicates
            // or exceeds the max button. Example: max 2 shows the 1x button and hides the 3x
            // button. Max 3 hides both, and the max button covers three. Max 0 hides everything.
            if (_maxNumberAutoWin <= 1)
            {
                _clearButton1.gameObject.SetActive(false);
            }
            else
            {
                _clearButton1.gameObject.SetActive(true);
            }
            if (_maxNumberAutoWin <= 3)
            {
                _clearButton3.gameObject.SetActive(false);
            }
            else
            {
                _clearButton3.gameObject.SetActive(true);
            }
            if (_maxNumberAutoWin == 0)
            {
                _clearButtonMax.gameObject.SetActive(false);
            }
            else
            {
                _clearButtonMax.gameObject.SetActive(true);
            }
			_clearButton1.RefreshCurrencies(new Price[]
            {
                _currentMission.entryPrice,
                _currentMission.simulationPrice
            });
            _clearButton3.RefreshCurrencies(new Price[]
            {
                new Price(_currentMission.entryPrice.itemId, _currentMission.entryPrice.amount * 3),
                new Price(_currentMission.simulationPrice.itemId, _currentMission.simulationPrice.amount * 3)
            });
            // Prices are scaled by the run count. Example: an entry price of 6 energy and a
            // simulation price of 1 with max 4 show 24 energy and 4 simulation currency.
            _clearButtonMax.RefreshCurrencies(new Price[]
            {
                new Price(_currentMission.entryPrice.itemId, _currentMission.entryPrice.amount * _maxNumberAutoWin),
                new Price(_currentMission.simulationPrice.itemId, _currentMission.simulationPrice.amount * _maxNumberAutoWin)
            });
        }

        
        /// <summary>
        /// Energy uses ItemHelper's cap. Simulation and hard currency pass int.MaxValue as their
        /// cap.
        /// </summary>
        private void RefreshCurrencyHeaders()
        {
            this._energyWidget.SetCurrencyTile(this._loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, this._itemsModel.itemIdToItemConfig[ItemIdHelper.ENERGY_ID].iconPath, AssetType.SPRITE) as Sprite, this._playerModel.GetItemQuantity(ItemIdHelper.ENERGY_ID), ItemHelper.GetItemCap(this._playerModel, this._constantModel, ItemIdHelper.ENERGY_ID));
            this._simCurrencyWidget.SetCurrencyTile(this._loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, this._itemsModel.itemIdToItemConfig[ItemIdHelper.SIMULATE_CURRENCY_ID].iconPath, AssetType.SPRITE) as Sprite, this._playerModel.GetItemQuantity(ItemIdHelper.SIMULATE_CURRENCY_ID), 2147483647);
            this._hardCurrencyWidget.SetCurrencyTile(this._loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, this._itemsModel.itemIdToItemConfig[ItemIdHelper.HARD_CURRENCY_ID].iconPath, AssetType.SPRITE) as Sprite, this._playerModel.GetItemQuantity(ItemIdHelper.HARD_CURRENCY_ID), 2147483647);
        }

        
        /// <summary>
        /// Hides the title and reward list while the simulation runs. It then dispatches a
        /// mode-specific simulate event carrying the mission id and run count. Nothing is
        /// dispatched if the mode is neither event nor campaign.
        /// </summary>
        private void OnClearButtonClick(int numberOfClear)
        {
            _title.gameObject.SetActive(false);
            _rewardList.gameObject.SetActive(false);
            // The guard prevents a double bind when the player clicks again before the previous
            // simulation reports back.
            if (!_playerModel.simulateMissionEnded.HasCallback(SimulateMissionEnded))
            {
                _playerModel.simulateMissionEnded.Bind(SimulateMissionEnded);
            }
            if (isEvent())
            {
                base.Dispatcher.Dispatch(new EventSimulateEvent(EventEvent.SIMULATE_MISSION, _currentMission.missionId, numberOfClear));
                return;
            }
            if (isPVE())
            {
                base.Dispatcher.Dispatch(new CampaignSimulateEvent(CampaignEvent.SIMULATE_MISSION, _currentMission.missionId, numberOfClear));
            }
        }

        
        /// <summary>
        /// The int argument comes from the button's state callback and is unused. The reset event
        /// always uses the campaign event type, then the view refreshes at once.
        /// </summary>
        private void OnRefreshButtonClick(int a)
        {
            base.Dispatcher.Dispatch(new CampaignEvent(CampaignEvent.RESET_MISSION_DAILY_COMPLETION, _currentMission.missionId));
            RefreshAll();
        }

        
        /// <summary>
        /// Unbinding first makes the listener one-shot per click. The flag makes the following
        /// RefreshAll show the reward list once instead of the title.
        /// </summary>
        private void SimulateMissionEnded()
        {
            _playerModel.simulateMissionEnded.Unbind(SimulateMissionEnded);
            _shouldDisplayReward = true;
            RefreshAll();
        }

        
        /// <summary>
        /// Fills the reward list from _rewardModel.battleRewards only right after a simulation,
        /// then clears the flag. On any other refresh it shows the title and hides the list.
        /// </summary>
        private void RefreshRewards()
        {
            if (_shouldDisplayReward)
            {
                int currentIndex = 0;
                bool hasSearchedItem = false;
                _title.gameObject.SetActive(false);
                _rewardList.gameObject.SetActive(true);
                _rewardList.HideSearchedTile();
                // The item the player last searched for goes to a dedicated tile and does not use
                // a pooled index. Other rewards fill pooled tiles 0, 1, 2 and so on in dictionary
                // order.
                foreach (KeyValuePair<uint, int> battleReward in _rewardModel.battleRewards)
                {
                    if (battleReward.Key == this._itemLocatorModel.lastItemIdSearched)
                    {
                        _rewardList.SetSearchedItemTile(battleReward.Value.ToString(), _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemsModel.itemIdToItemConfig[battleReward.Key].iconPath, AssetType.SPRITE) as Sprite, _itemLocatorModel.lastItemIdSearched, _playerModel.itemIdToQuantity[_itemLocatorModel.lastItemIdSearched].ToString());
                        hasSearchedItem = true;
                    }
                    else
                    {
                        _rewardList.GetTile(currentIndex, new object[]
                        {
                        }).SetItemTile(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemsModel.itemIdToItemConfig[battleReward.Key].iconPath, AssetType.SPRITE) as Sprite, battleReward.Value.ToString(), battleReward.Key, false);
                        currentIndex++;
                    }
                }
                // If a searched item is set (non-zero id) but this simulation did not drop it, it
                // still gets its tile with a "0" amount and the player's current quantity.
                if (!hasSearchedItem && _itemLocatorModel.lastItemIdSearched != 0u)
                {
                    _rewardList.SetSearchedItemTile("0", _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemsModel.itemIdToItemConfig[_itemLocatorModel.lastItemIdSearched].iconPath, AssetType.SPRITE) as Sprite, _itemLocatorModel.lastItemIdSearched, _playerModel.itemIdToQuantity[_itemLocatorModel.lastItemIdSearched].ToString());
                }
                // This receives the full reward count, including the searched item that did not
                // take a pooled tile.
                _rewardList.EndOfRefresh(_rewardModel.battleRewards.Count);
                this._shouldDisplayReward = false;
                return;
            }
            _title.gameObject.SetActive(true);
            _rewardList.gameObject.SetActive(false);
        }

        
        /// <summary>
        /// Runs on every clock tick while bound, and also once per refresh. It does nothing while
        /// _currentMissingCurrency is 0. The item name comes from the missing currency, but the
        /// countdown always uses the energy refill counter.
        /// </summary>
        private void RefreshTimer()
        {
            if (_currentMissingCurrency != 0U)
            {
                StringBuilder missingCurrencyTimerBuilder = new StringBuilder(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "ENERGY_REFRESH_TIMER"));
                missingCurrencyTimerBuilder = missingCurrencyTimerBuilder.Replace("{:ItemName}", _langService.GetText(_langService.LoadFileFromName("Item/Info"), _itemsModel.itemIdToItemConfig[_currentMissingCurrency].nameKey));
                missingCurrencyTimerBuilder = missingCurrencyTimerBuilder.Replace("{:Timer}", StringFormatHelper.SecondToTime(_playerModel.itemIdToRefillSecondSpent[ItemIdHelper.ENERGY_ID]));
                _notEnoughDescription.text = missingCurrencyTimerBuilder.ToString().ToUpper();
            }
        }

        
        /// <summary>
        /// Clearing the missing currency and unbinding the clock stops timer text updates once the
        /// popup is closed.
        /// </summary>
        private void ClosePopup()
        {
            _currentMissingCurrency = 0U;
            if (_metaClockService.clockTicked.HasCallback(RefreshTimer))
            {
                _metaClockService.clockTicked.Unbind(RefreshTimer);
            }
            // A level-up takes priority. It dispatches a state change and returns, so the
            // new-soldier popup is not queued in the same close.
            if (_playerModel.playerHasLeveledUp)
            {
                base.Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, 13));
                return;
            }
            if (_playerModel.newUnlockableSoldierIds.Count != 0)
            {
                // The callback fills the queued popup once it starts, so the soldier id is looked
                // up at that moment rather than at close.
                Jalratix.PopupManager.instance.PushSequence(5, 2, 1, 13, OnNewSoldierAvailablePopupStarted);
            }
        }

        
        private void OnNewSoldierAvailablePopupStarted(Jalratix.AbstractPopupView popup)
        {
            ((NewSoldierAvailablePopup)popup).SetPopup(_checkSoldierUpgradeService.GetFirstUnlockableSoldierId(), null, null);
        }

        [SerializeField]
        private CustomText _missionName;
        
        [SerializeField]
        private CustomText _title;
        
        [SerializeField]
        private CustomText _subtitle;
        
        [SerializeField]
        private CustomText _description;
        
        [SerializeField]
        private CustomText _remainingAttempts;
        
        [SerializeField]
        private CustomText _notEnoughTitle;
        
        [SerializeField]
        private CustomText _notEnoughDescription;
        
        [SerializeField]
        private Image _notEnoughCurrencyIcon;
        
        [SerializeField]
        private SF_TitlePriceButton _clearButton1;

        [SerializeField]
        private SF_TitlePriceButton _clearButton3;
        
        /// <summary>
        /// Also doubles as the daily-reset countdown button when attempts run out.
        /// </summary>
        [SerializeField]
        private SF_TitlePriceButton _clearButtonMax;
        
        [SerializeField]
        private CurrencyWidget _energyWidget;
        
        [SerializeField]
        private CurrencyWidget _simCurrencyWidget;
        
        [SerializeField]
        private CurrencyWidget _hardCurrencyWidget;
        
        /// <summary>
        /// Shows simulation rewards and the searched-item tile.
        /// </summary>
        [SerializeField]
        private ItemPoolWidget _rewardList;
        
        /// <summary>
        /// Its refresh and close signals are bound to RefreshAll and ClosePopup.
        /// </summary>
        [SerializeField]
        private ControlledByViewPopup _popup;
        
        /// <summary>
        /// Chosen by game mode on each refresh and used by every other refresh step.
        /// </summary>
        private AbstractMissionConfig _currentMission;
        
        /// <summary>
        /// Highest affordable and allowed run count, recomputed by RefreshClearButtons. The max
        /// button reads it at click time.
        /// </summary>
        private int _maxNumberAutoWin;
        
        private int _remainingAttemptsValue;
        
        /// <summary>
        /// Set only by SimulateMissionEnded and cleared by RefreshRewards, so rewards appear for
        /// exactly one refresh.
        /// </summary>
        private bool _shouldDisplayReward;
        
        private EventModel _eventModel;
        
        private CampaignModel _campaignModel;
        
        private PlayerModel _playerModel;
        
        private ItemsModel _itemsModel;
        
        private ConstantModel _constantModel;
        
        private RewardModel _rewardModel;
        
        private ItemLocatorModel _itemLocatorModel;
        
        private ApplicationStateHistoryModel _applicationStateHistoryModel;
        
        private LoadAssetService _loadAssetService;
        
        private MetaClockService _metaClockService;
        
        private LangService _langService;
        
        private CheckSoldierUpgradeService _checkSoldierUpgradeService;
        
        /// <summary>
        /// Item id of the currency shown as lacking. 0 means none and stops RefreshTimer from
        /// writing text.
        /// </summary>
        private uint _currentMissingCurrency;
    }
}
