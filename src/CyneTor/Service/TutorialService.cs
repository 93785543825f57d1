/*
 * Starts tutorials when game events match their configured triggers, then walks the player through
 * each tutorial's info steps, one button click per step. Each event handler scans the player's
 * availableTutorials list, which ResetPrerequisiteTutorial builds from prerequisites. The handler
 * starts the first tutorial whose first trigger has the event's type and whose later triggers all
 * pass, and it does nothing while a tutorial is current. TutorialTriggered sets step 0 and waits
 * for the step's UI element; TutorialInputReady then binds the click handler that advances steps.
 * After the last step the chain is marked completed and saved, and Update counts down
 * FRAME_BEFORE_CHECK_TUTORIALS calls before CheckAllTutorialAvailable looks for the next tutorial.
 */
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Model;
using CyneTor.Type;
using CyneTor.View;
using RenleTia;
using Valmetec.Event;
using Valmetec.Network;
using Valmetec.Service;
using System.Collections.Generic;
using UnityEngine;
using System;
using CyneTor.Type.Enum;
using ValmetecHistory.Model;
using Jalratix;

namespace CyneTor.Service
{
    public class TutorialService : AbstractService
    {
        private PlayerModel _playerModel;
        private CampaignModel _campaignModel;
        private BattleModel _battleModel;
        private OrdersModel _ordersModel;
        private ApplicationStateHistoryModel _applicationStateHistoryModel;
        private TutorialModel _tutorialModel;
        private UIModel _uiModel;
        private BattlePauseService _battlePauseService;

        /// <summary>
        /// Number of Update calls between the end of a tutorial and the full availability check;
        /// Update decrements the counter and runs the check when it reaches zero.
        /// </summary>
        public static readonly int FRAME_BEFORE_CHECK_TUTORIALS = 5;

        /// <summary>
        /// Chain id of the most recently finished tutorial, which CheckAllTutorialAvailable skips;
        /// it holds uint.MaxValue until a tutorial ends.
        /// </summary>
        private uint _lastTutorialChainId = uint.MaxValue;
        public uint lastTutorialChainId { get { return _lastTutorialChainId; } }

        /// <summary>
        /// Countdown armed in TutorialInputPressedHandler and consumed by Update.
        /// </summary>
        private int _frameBeforeCheckTutorials;

        public override void Start()
        {
            // TutorialModel is taken through WaitModel and the rest straight from the context; the
            // signal bindings on these models are made later, in ModelsReady.
            _tutorialModel = WaitModel<TutorialModel>();
            _campaignModel = AbstractContextAccessor.GetModel<CampaignModel>(this);
            _playerModel = AbstractContextAccessor.GetModel<PlayerModel>(this);
            _battleModel = AbstractContextAccessor.GetModel<BattleModel>(this);
            _ordersModel = AbstractContextAccessor.GetModel<OrdersModel>(this);
            _applicationStateHistoryModel = AbstractContextAccessor.GetModel<ApplicationStateHistoryModel>(this);
            _uiModel = AbstractContextAccessor.GetModel<UIModel>(this);

            _battlePauseService = AbstractContextAccessor.GetService<BattlePauseService>(this);

            // Every popup change runs PopupShowEndedHandler, which also hooks that popup's hide
            // signal.
            PopupManager.instance.currentPopupChanged.Bind(PopupShowEndedHandler);
            // Update stays off until a tutorial ends and arms the frame countdown.
            updateMode = ServiceUpdateMode.DONT_UPDATE;
        }

        public override void ModelsReady()
        {
            _playerModel.playerLevelChanged.Bind(PlayerLevelChangedHandler);
            _playerModel.itemStock.itemQuantitiesChanged.Bind(ItemQuantitiesChangedHandler);
            _playerModel.preselectedMissionIdChanged.Bind(CurrentMissionChangedHandler);
            _playerModel.missionObjectivesChanged.Bind(OnMissionObjectivesChanged);

            _applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);
            _battleModel.battleStateChanged.Bind(BattleStateChangedHandler);
            _battleModel.waveScreenHidden.Bind(WaveScreenHiddenHandler);

            _ordersModel.ordersAvailable.Bind(OnOrdersAvailable);

            // Runs the application-state check once for the state already active, so a tutorial
            // keyed to that state can start without waiting for a state change.
            ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);
        }

        private void OnMissionObjectivesChanged(uint arg1, int arg2)
        {
            // Rebuilds the available list only; it starts no tutorial by itself.
            ResetPrerequisiteTutorial();
        }

        private void OnOrdersAvailable()
        {
            // Only one tutorial runs at a time, so every trigger handler returns early while one
            // is current.
            if(_playerModel.currentTutorial != null)
            {
                return;
            }

            for (int i = 0; i < _playerModel.availableTutorials.Count; ++i)
            {
                // The ids come from ResetPrerequisiteTutorial, which stores each config's chainId,
                // so this lookup needs that id to also be the config's key in
                // tutorialIdToTutorialConfig.
                TutorialConfig tutorial = _tutorialModel.tutorialIdToTutorialConfig[_playerModel.availableTutorials[i]];
                // Only the type of the first trigger is matched here; triggers from index 1 go
                // through CheckNextTriggers. The list order decides priority, because the first
                // match wins and the loop returns.
                if (tutorial.triggers[0].triggerType == TutorialTriggerTypeEnum.OrderAvailable && CheckNextTriggers(tutorial.triggers))
                {
                    TutorialTriggered(tutorial);
                    return;
                }
            }
        }

        private void CurrentMissionChangedHandler(uint missionId)
        {
            if (_playerModel.currentTutorial != null)
            {
                return;
            }

            for (int i = 0; i < _playerModel.availableTutorials.Count; ++i)
            {
                TutorialConfig tutorial = _tutorialModel.tutorialIdToTutorialConfig[_playerModel.availableTutorials[i]];
                // The missionId argument is not consulted; CheckMissionSelected reads
                // preselectedMissionId from the player model instead.
                if (tutorial.triggers[0].triggerType == TutorialTriggerTypeEnum.MissionSelected && CheckMissionSelected(tutorial.triggers[0]) && CheckNextTriggers(tutorial.triggers))
                {
                    TutorialTriggered(tutorial);
                    return;
                }
            }
        }

        private void PlayerLevelChangedHandler(int newPlayerLevel)
        {
            if (_playerModel.currentTutorial != null)
            {
                return;
            }

            for (int i = 0; i < _playerModel.availableTutorials.Count; ++i)
            {
                TutorialConfig tutorial = _tutorialModel.tutorialIdToTutorialConfig[_playerModel.availableTutorials[i]];
                // CheckPlayerLevel reads playerLevel from the model rather than the newPlayerLevel
                // argument.
                if (tutorial.triggers[0].triggerType == TutorialTriggerTypeEnum.PlayerLevel && CheckPlayerLevel(tutorial.triggers[0]) && CheckNextTriggers(tutorial.triggers))
                {
                    TutorialTriggered(tutorial);
                    return;
                }
            }
        }

        private void ItemQuantitiesChangedHandler(uint itemId, int newQuantity)
        {
            if (_playerModel.currentTutorial != null)
            {
                return;
            }

            for (int i = 0; i < _playerModel.availableTutorials.Count; ++i)
            {
                TutorialConfig tutorial = _tutorialModel.tutorialIdToTutorialConfig[_playerModel.availableTutorials[i]];
                // The first trigger is tested against this event's own data: CheckItem on the
                // changed item id and CheckValue on its new quantity. A change to a different item
                // therefore never matches.
                if (tutorial.triggers[0].triggerType == TutorialTriggerTypeEnum.PlayerInventory && tutorial.triggers[0].triggerCheck.CheckItem(itemId) && tutorial.triggers[0].triggerCheck.CheckValue(newQuantity) && CheckNextTriggers(tutorial.triggers))
                {
                    TutorialTriggered(tutorial);
                    return;
                }
            }
        }

        /// <summary>
        /// Also called directly from ModelsReady; CheckApplicationState reads currentStateId rather
        /// than the argument.
        /// </summary>
        private void ApplicationStateChangedHandler(int applicationState)
        {
            if (_playerModel.currentTutorial != null)
            {
                return;
            }

            for (int i = 0; i < _playerModel.availableTutorials.Count; ++i)
            {
                TutorialConfig tutorial = _tutorialModel.tutorialIdToTutorialConfig[_playerModel.availableTutorials[i]];
                if (tutorial.triggers[0].triggerType == TutorialTriggerTypeEnum.ApplicationState && CheckApplicationState(tutorial.triggers[0]) && CheckNextTriggers(tutorial.triggers))
                {
                    TutorialTriggered(tutorial);
                    return;
                }
            }
        }

        private void PopupHideHandler(AbstractPopupView popupView)
        {
            // Once a popup has finished hiding, every available tutorial is rechecked with all of
            // its triggers.
            CheckAllTutorialAvailable();
        }

        private void PopupShowEndedHandler(AbstractPopupView popupView)
        {
            // Unbinding before binding keeps a single PopupHideHandler on a popup that is shown
            // several times.
            if (popupView.hideEnded.HasCallback(PopupHideHandler) == true)
            {
                popupView.hideEnded.Unbind(PopupHideHandler);
            }
            popupView.hideEnded.Bind(PopupHideHandler);

            if (_playerModel.currentTutorial != null)
            {
                return;
            }

            for (int i = 0; i < _playerModel.availableTutorials.Count; ++i)
            {
                TutorialConfig tutorial = _tutorialModel.tutorialIdToTutorialConfig[_playerModel.availableTutorials[i]];
                if (tutorial.triggers[0].triggerType == TutorialTriggerTypeEnum.Popup && CheckShownPopup(tutorial.triggers[0], popupView) && CheckNextTriggers(tutorial.triggers))
                {
                    TutorialTriggered(tutorial);
                    return;
                }
            }
        }

        private void BattleStateChangedHandler(BattleStateEnum battleStateEnum)
        {

        }

        private void WaveScreenHiddenHandler(bool value)
        {

        }

        public void RewardScreenEventHandler(RewardView.RESULT_STATE rewardScreenResultState)
        {
            if (_playerModel.currentTutorial != null)
            {
                return;
            }

            for (int i = 0; i < _playerModel.availableTutorials.Count; ++i)
            {
                TutorialConfig tutorial = _tutorialModel.tutorialIdToTutorialConfig[_playerModel.availableTutorials[i]];
                // The result state is compared by its enum name.
                if (tutorial.triggers[0].triggerType == TutorialTriggerTypeEnum.RewardScreen && CheckRewardScreen(tutorial.triggers[0], rewardScreenResultState) && CheckNextTriggers(tutorial.triggers))
                {
                    TutorialTriggered(tutorial);
                    return;
                }
            }
        }


        /// <summary>
        /// Unlike the event handlers, this checks every trigger, the first included, through
        /// CheckTrigger. A tutorial whose trigger has a type that CheckTrigger does not handle,
        /// such as OrderAvailable or RewardScreen, can never start from here.
        /// </summary>
        private void CheckAllTutorialAvailable()
        {
            if (_playerModel.currentTutorial != null)
            {
                return;
            }


            for (int i = 0; i < _playerModel.availableTutorials.Count; ++i)
            {
                TutorialConfig tutorial = _tutorialModel.tutorialIdToTutorialConfig[_playerModel.availableTutorials[i]];
                // Skipping the chain that just ended keeps a repeatable tutorial from restarting
                // at once while its triggers still hold.
                if(tutorial.chainId == _lastTutorialChainId)
                {
                    continue;
                }
                bool validated = true;
                // The loop stops at the first trigger that fails.
                for(int j = 0; j < tutorial.triggers.Count && validated; ++j)
                {
                    if (!CheckTrigger(tutorial.triggers[j]))
                    {
                        validated = false;
                    }
                }

                if (validated)
                {
                    TutorialTriggered(tutorial);
                    return;
                }
            }
        }

        private bool CheckNextTriggers(List<TutorialTriggerConfig> tutorialTriggers)
        {
            // Starts at index 1 because the caller has already handled trigger 0; a list with a
            // single trigger returns true.
            for (int i = 1; i < tutorialTriggers.Count; ++i)
            {
                if (!CheckTrigger(tutorialTriggers[i]))
                {
                    return false;
                }
            }

            return true;
        }

        private bool CheckTrigger(TutorialTriggerConfig tutorialTrigger)
        {
            // Dispatches on the trigger type; any type without a branch here returns false.
            if (tutorialTrigger.triggerType == TutorialTriggerTypeEnum.ApplicationState)
            {
                return CheckApplicationState(tutorialTrigger);
            }
            else if (tutorialTrigger.triggerType == TutorialTriggerTypeEnum.MissionSelected)
            {
                return CheckMissionSelected(tutorialTrigger);
            }
            else if (tutorialTrigger.triggerType == TutorialTriggerTypeEnum.PlayerInventory)
            {
                return CheckPlayerInventory(tutorialTrigger);
            }
            else if (tutorialTrigger.triggerType == TutorialTriggerTypeEnum.Wave)
            {
                return CheckWaveIndex(tutorialTrigger);
            }
            else if (tutorialTrigger.triggerType == TutorialTriggerTypeEnum.PlayerLevel)
            {
                return CheckPlayerLevel(tutorialTrigger);
            }
            else if (tutorialTrigger.triggerType == TutorialTriggerTypeEnum.Popup)
            {
                return CheckPopup(tutorialTrigger);
            }

            return false;
        }

        public bool CheckApplicationState(TutorialTriggerConfig tutorialTrigger)
        {
            // The name of the current state is matched with CheckItem, and that match result is
            // then passed to CheckValue.
            bool condition = tutorialTrigger.triggerCheck.CheckItem(Helper.ApplicationStateHelper.GetName(_applicationStateHistoryModel.currentStateId));

            return tutorialTrigger.triggerCheck.CheckValue(condition);
        }

        private bool CheckPopup(TutorialTriggerConfig tutorialTrigger)
        {
            // The cast throws if the condition is not a string/bool condition. Enum.Parse throws
            // if the name is not a PopupEnum member.
            string name = ((TutorialTriggerCondition<string, bool>)tutorialTrigger.triggerCheck).item;
            AbstractPopupView popupView = PopupManager.instance.GetPopupView((int)System.Enum.Parse(typeof(PopupEnum), name));
            // The popup counts as shown when its first child object is active, and that flag goes
            // to CheckValue.
            return tutorialTrigger.triggerCheck.CheckValue(popupView.transform.GetChild(0).gameObject.activeSelf);
        }

        private bool CheckRewardScreen(TutorialTriggerConfig tutorialTrigger, RewardView.RESULT_STATE state)
        {
            return tutorialTrigger.triggerCheck.CheckValue(state.ToString());
        }

        private bool CheckShownPopup(TutorialTriggerConfig tutorialTrigger, AbstractPopupView popupView )
        {
            // The popup id is turned into its upper-cased PopupEnum name for CheckItem; CheckValue
            // gets true because the popup has just been shown.
            return tutorialTrigger.triggerCheck.CheckItem(((PopupEnum)popupView.popupId).ToString().ToUpper()) && tutorialTrigger.triggerCheck.CheckValue(true);
        }


        public bool CheckMissionSelected(TutorialTriggerConfig tutorialTrigger)
        {
            // 0 means no mission is preselected, so the trigger fails.
            if (_playerModel.preselectedMissionId == 0)
            {
                return false;
            }

            // A preselected id that is missing from missionIdToMissionConfig throws here.
            return tutorialTrigger.triggerCheck.CheckValue(_campaignModel.missionIdToMissionConfig[_playerModel.preselectedMissionId].referenceId);
        }

        public bool CheckPlayerInventory(TutorialTriggerConfig tutorialTrigger)
        {
            // The cast to a uint/int condition gives the item id, whose current stock quantity is
            // passed to CheckValue.
            return tutorialTrigger.triggerCheck.CheckValue(_playerModel.itemStock.GetQuantity(((TutorialTriggerCondition<uint, int>)tutorialTrigger.triggerCheck).item));
        }

        public bool CheckWaveIndex(TutorialTriggerConfig tutorialTrigger)
        {
            // The wave index goes through CheckItem, not CheckValue.
            return tutorialTrigger.triggerCheck.CheckItem(_battleModel.waveIndex);
        }

        public bool CheckPlayerLevel(TutorialTriggerConfig tutorialTrigger)
        {
            return tutorialTrigger.triggerCheck.CheckItem(_playerModel.playerLevel);
        }

        public void TutorialTriggered(TutorialConfig tutorial)
        {
            // Switches Update off so that a countdown still pending cannot run a full check while
            // this tutorial is active.
            updateMode = ServiceUpdateMode.DONT_UPDATE;
            _playerModel.currentTutorial = tutorial;
            _playerModel.currentTutorialStep = 0;
            // Hit zones left from earlier steps are cleared before the first element registers its
            // own.
            _tutorialModel.focusHitZones.Clear();

            if (tutorial.triggers[0].pauseBattle == true)
            {
                // The battle is paused only when the first trigger asks for it; the click handler
                // resumes it under the same flag.
                _battlePauseService.PauseBattle(0.0f);
            }

            // TutorialInputReady runs once the UI element named by the first info is ready.
            _uiModel.WaitElement(tutorial.infos[0].inputName, TutorialInputReady);
            _tutorialModel.tutorialInfoUpdated.Execute(tutorial.infos[0]);
        }

        public void TutorialInputReady(string inputId, TutorialElementView view)
        {
            // Focus zones accumulate from the element's view; callers clear them before each new
            // step.
            _tutorialModel.focusHitZones.AddRange(view.hitZones);
            _tutorialModel.focusHitZoneUpdated.Execute(view);
            // The click handler fires on the next click of any button reported by ButtonManager,
            // because it does not check which button was pressed.
            ButtonManager.instance.buttonClicked.Bind(TutorialInputPressedHandler);
        }

        public void TutorialInputPressedHandler(AbstractButton button)
        {
            // Resumes only if this tutorial paused the battle and the battle is still paused.
            if (_playerModel.currentTutorial.triggers[0].pauseBattle == true && _battleModel.isPaused == true)
            {
                _battlePauseService.ResumeBattle();
            }

            // Unbinds first so that one click advances exactly one step; TutorialInputReady binds
            // again for the next step.
            ButtonManager.instance.buttonClicked.Unbind(TutorialInputPressedHandler);
            _playerModel.currentTutorialStep++;
            _tutorialModel.tutorialInfoUpdated.Execute(null);
            _tutorialModel.focusHitZoneUpdated.Execute(null);

            // Example: with 3 infos, clicks move the step 0→1→2, and the third click makes it 3,
            // which ends the tutorial.
            if (_playerModel.currentTutorialStep < _playerModel.currentTutorial.infos.Count)
            {
                _tutorialModel.focusHitZones.Clear();
                _uiModel.WaitElement(_playerModel.currentTutorial.infos[_playerModel.currentTutorialStep].inputName, TutorialInputReady);
                _tutorialModel.tutorialInfoUpdated.Execute(_playerModel.currentTutorial.infos[_playerModel.currentTutorialStep]);
            }
            else
            {
                _tutorialModel.tutorialEnded.Execute(_playerModel.currentTutorial);

                // Only the presence of the key matters to onceOnly and to the chain prerequisites,
                // which test it with ContainsKey.
                _playerModel.tutorialsCompleted[_playerModel.currentTutorial.chainId] = true;

                _lastTutorialChainId = _playerModel.currentTutorial.chainId;

                _playerModel.currentTutorial = null;
                _playerModel.currentTutorialStep = 0;

                // Rebuilds the list after the completion has been recorded, so a onceOnly chain
                // that has just finished drops out.
                ResetPrerequisiteTutorial();

                Dispatcher.Dispatch(new ValmetecEvent(RegisterTutorialEvent.SAVE));

                // Example: set to 5, the fifth Update call after this brings the counter to 0 and
                // runs CheckAllTutorialAvailable.
                _frameBeforeCheckTutorials = FRAME_BEFORE_CHECK_TUTORIALS;
                updateMode = ServiceUpdateMode.NORMAL;
            }

        }

        /// <summary>
        /// Rebuilds availableTutorials from every config; its order follows the dictionary's
        /// enumeration, and that order sets which tutorial wins when several match. Any failing
        /// prerequisite on any trigger excludes the tutorial.
        /// </summary>
        public void ResetPrerequisiteTutorial()
        {
            _playerModel.availableTutorials.Clear();
            foreach (TutorialConfig tutorial in _tutorialModel.tutorialIdToTutorialConfig.Values)
            {
                bool validateTutorialOutOfOrder = true;

                // A onceOnly tutorial whose chain is already completed is never offered again.
                if (tutorial.onceOnly && _playerModel.tutorialsCompleted.ContainsKey(tutorial.chainId))
                {
                    continue;
                }

                for (int i = 0; i < tutorial.triggers.Count; ++i)
                {
                    TutorialPrerequisiteConfig prerequisite = tutorial.triggers[i].prerequisite;

                    for (int j = 0; j < prerequisite.chains.Count; ++j)
                    {
                        // Example: a chain entry with id 7 and complete false passes only while 7
                        // is absent from tutorialsCompleted.
                        if (_playerModel.tutorialsCompleted.ContainsKey(prerequisite.chains[j].chainId) == prerequisite.chains[j].complete)
                        {
                            continue;
                        }
                        validateTutorialOutOfOrder = false;
                        break;
                    }

                    if (!validateTutorialOutOfOrder)
                    {
                        // Once the flag is false it is never reset, so the remaining triggers are
                        // skipped and the tutorial stays excluded.
                        continue;
                    }

                    foreach (KeyValuePair<uint, bool> missionInfo in prerequisite.missionIdToUnlockState)
                    {
                        // A mission with no entry for the player passes; only a present entry with
                        // a different unlock state fails.
                        if (!_playerModel.missionIdToUnlockState.ContainsKey(missionInfo.Key) || _playerModel.missionIdToUnlockState[missionInfo.Key] == missionInfo.Value)
                        {
                            continue;
                        }
                        validateTutorialOutOfOrder = false;
                        break;
                    }
                }

                if (validateTutorialOutOfOrder)
                {
                    _playerModel.availableTutorials.Add(tutorial.chainId);
                }
            }
        }

        public override void Destroy()
        {

        }

        public override void Update()
        {
            // Pre-decrement, and Update is switched off before the check so that it runs once per
            // countdown.
            if (--_frameBeforeCheckTutorials == 0)
            {
                updateMode = ServiceUpdateMode.DONT_UPDATE;
                CheckAllTutorialAvailable();
            }
        }
    }
}
