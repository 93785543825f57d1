/*
 * Runs the player level-up screen as a sequence of steps: a title, then one screen per new
 * unlockable, then a recap of unlocks, cap increases and rewards. The application state history
 * drives it. Entering PLAYER_LEVEL_UP shows the root, sets the step to TITLE and starts a timer
 * whose stop advances the sequence, and any other state hides the root. ChangeState moves between
 * steps and is called both by the timer and by the continue button, while RefreshCommonElements
 * shows only the current step's panel. Leaving the recap clears the level-up flag and saves the
 * unlockables. It then shows a survey or a new soldier popup, or restores the previous application
 * state.
 */
using Jalratix;
using ZalroZa;
using RenleTia;
using Valmetec.Type;
using Valmetec.View;
using ValmetecHistory.Event;
using ValmetecHistory.Model;
using ValmetecLang.Model;
using ValmetecLang.Service;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Tool;
using CyneTor.Type;
using CyneTor.Widget;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using CyneTor.Type.Enum;

namespace CyneTor.View
{
    public class PlayerLevelUpView : AbstractView
    {
        [SerializeField] private GameObject _root;
        [SerializeField] private GameObject _levelUpRecap;
        [SerializeField] private GameObject _levelUpTitle;
        [SerializeField] private GameObject _levelUpNewUnlock;
        [SerializeField] private GameObject _canvasButton;
        [SerializeField] private CustomText _title;
        [SerializeField] private CustomText _newUnlockTitle;
        [SerializeField] private CustomText _newUnlockText;
        [SerializeField] private CustomText _newUnlockDescription;
        [SerializeField] private CustomText _recapTitle;
        [SerializeField] private PlayerLevelUpUnlockLineWidget _lineUnlockPrefab;
        [SerializeField] private Transform _lineUnlockParent;
        [SerializeField] private SF_StandardButton _continueButton;
        [SerializeField] private ItemPoolWidget _rewardPool;

        private ApplicationStateHistoryModel _applicationStateHistoryModel;
        private LoadAssetService _loadAssetService;
        private ProgressionService _progressionService;
        private CheckSoldierUpgradeService _checkSoldierUpgradeService;
        private LangService _langService;
        private PlayerModel _playerModel;
        private RewardModel _rewardModel;
        private ItemsModel _itemsModel;
        private RatingService _ratingService;
        /// <summary>
        /// A new timer is created on each entry into PLAYER_LEVEL_UP, and its stopped signal leads
        /// to ChangeState.
        /// </summary>
        private Timer _timer;
        private LEVEL_UP_STATE _currentResultState;
        /// <summary>
        /// This count and _unlockableCurrentIndex act as a cursor. Unlock screens are shown while
        /// the index is below the count, and the recap loop reuses the same index.
        /// </summary>
        private int _lastUnlockablesCount;
        private int _unlockableCurrentIndex;
        private List<PlayerLevelUpUnlockLineWidget> _lineUnlockList = new List<PlayerLevelUpUnlockLineWidget>();
        private List<UnlockableTypeEnum> _lastUnlockables = new List<UnlockableTypeEnum>();
        
        public override void Initialize()
        {
            _applicationStateHistoryModel = GetModel<ApplicationStateHistoryModel>();
            _loadAssetService = GetService<LoadAssetService>();
            _progressionService = GetService<ProgressionService>();
            _checkSoldierUpgradeService = GetService<CheckSoldierUpgradeService>();
            _langService = GetService<LangService>();
            _ratingService = GetService<RatingService>();
            _rewardModel = GetModel<RewardModel>();

            _playerModel = WaitModel<PlayerModel>();
            _itemsModel = WaitModel<ItemsModel>();
            WaitModel<LangModel>();

            _rewardPool.Init(true, false);
        }

        public override void InitializationComplete()
        {
            _continueButton.InitButton();
            _continueButton.SetState((int)SF_StandardButton.StateEnum.Enabled,
                _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "CONTINUE").ToUpper(), OnContinueButtonClick);
            _continueButton.ChangeState((int)SF_StandardButton.StateEnum.Enabled);
            
            _applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);
            // The handler is called once with the current state, so the view matches a state that
            // was entered before this binding.
            ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);
        }

        private void ApplicationStateChangedHandler(int state)
        {
            if(state == (int)ApplicationStateEnum.PLAYER_LEVEL_UP)
            {
                _currentResultState = LEVEL_UP_STATE.TITLE;

                // A fresh Timer constructed with 2 and false is made on each entry, and the
                // stopped binding is added to this new instance. RefreshTitle starts it.
                _timer = new Timer(2, false);
                _timer.stopped.Bind(OnTimerStoped);

                _root.SetActive(true);
                RefreshTitle();
            }
            else
            {
                // Outside the level-up state the root is hidden, and the panel toggles are synced
                // to the last step reached.
                _root.SetActive(false);
                RefreshCommonElements();
            }
        }

        private void OnTimerStoped(Timer TimeReference)
        {
            ChangeState();
        }
        private void ChangeState()
        {
            switch (_currentResultState)
            {
                case LEVEL_UP_STATE.TITLE:
                    // With two unlockables, TITLE shows index 0 and moves the cursor to 1.
                    // NEW_UNLOCK then shows index 1 and moves it to 2, and the next call finds 2
                    // == 2 and switches to RECAP. With no unlockables, TITLE goes straight to
                    // RECAP.
                    if(_lastUnlockablesCount != _unlockableCurrentIndex)
                    {
                        _currentResultState = LEVEL_UP_STATE.NEW_UNLOCK;
                        RefreshNewUnlock();
                    }
                    else
                    {
                        _currentResultState = LEVEL_UP_STATE.RECAP;
                        RefreshRecap();
                    }
                    break;
                case LEVEL_UP_STATE.NEW_UNLOCK:
                    if (_lastUnlockablesCount == _unlockableCurrentIndex)
                    {
                        _currentResultState = LEVEL_UP_STATE.RECAP;
                        RefreshRecap();
                    }
                    else
                    {
                        RefreshNewUnlock();
                    }
                    break;
                case LEVEL_UP_STATE.RECAP:
                    // Leaving the recap ends the level-up. The flag is cleared and the shown
                    // unlockables are saved and reset before any follow-up popup.
                    _playerModel.playerHasLeveledUp = false;
                    _progressionService.SaveAndResetPlayerLastUnlockables();

                    if (_ratingService.canDisplaySurveyFromTrigger)
                    {
                        // ChangeState is handed to the survey popup. If the popup calls it back,
                        // the step is still RECAP, so this branch runs again and repeats the flag
                        // clearing and the save.
                        _ratingService.ShowSurveyPopup(ChangeState);
                    }
                    else if(_playerModel.newUnlockableSoldierIds.Count > 0)
                    {
                        // With no survey popup open, the new soldier view is pushed as a new
                        // sequence; otherwise view 13 is pushed onto the survey popup's current
                        // sequence.
                        if(_ratingService.surveyPopup == null)
                        {
                            PopupManager.instance.PushSequence(5, 2, 1, 13, OnNewSoldierAvailablePopupStarted);
                        }
                        else
                        {
                            _ratingService.surveyPopup.currentSequence.PushView(13, OnNewSoldierAvailablePopupStarted);
                        }
                    }
                    else
                    {
                        // With no survey and no newly unlockable soldier, the previous application
                        // state is restored directly.
                        Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.RESTORE_STATE, 0));
                    }
                    break;
                default:
                    break;
            }
        }

        private void OnNewSoldierAvailablePopupStarted(AbstractPopupView popup)
        {
            // The popup is cast directly, so the pushed view must be a NewSoldierAvailablePopup.
            // It receives the first unlockable soldier id and a RESTORE_STATE event.
            NewSoldierAvailablePopup p = (NewSoldierAvailablePopup)popup;
            p.SetPopup(_checkSoldierUpgradeService.GetFirstUnlockableSoldierId(), new ApplicationStateEvent(ApplicationStateEvent.RESTORE_STATE, 0), null);
        }

        private void RefreshTitle()
        {
            // The cursor is reset and the unlockables are reloaded from ProgressionService at each
            // level-up, so the count and the list describe this level-up only.
            _unlockableCurrentIndex = 0;
            _lastUnlockables = _progressionService.GetLastPlayerUnlockables();
            _lastUnlockablesCount = _lastUnlockables.Count;
            RefreshCommonElements();
            // {:SoldierLevel} in the SOLDIER_LEVEL text is replaced by the player level, and the
            // result is upper-cased.
            StringBuilder s = new StringBuilder(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "SOLDIER_LEVEL"));
            s = s.Replace("{:SoldierLevel}", _playerModel.playerLevel.ToString());
            _title.text = s.ToString().ToUpper();
            // The timer starts only after the title text is set.
            _timer.Start();
        }

        private void RefreshNewUnlock()
        {
            RefreshCommonElements();
            StringBuilder s = new StringBuilder(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "NEW_GAME_MODE_TITLE"));
            _newUnlockTitle.text = s.ToString().ToUpper();
            // The localization key is the unlockable's enum name upper-cased, and the description
            // key adds "_DESCRIPTION" to it. The cursor advances only after both texts are set.
            _newUnlockText.text = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), _lastUnlockables[_unlockableCurrentIndex].ToString().ToUpper()).ToUpper();
            _newUnlockDescription.text = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), _lastUnlockables[_unlockableCurrentIndex].ToString().ToUpper() + "_DESCRIPTION").ToUpper();
            _unlockableCurrentIndex++;
        }

        private void RefreshRecap()
        {
            RefreshCommonElements();
            // Lines from an earlier recap are removed before the new ones are built.
            ResetLineUnlock();
            StringBuilder s = new StringBuilder(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "PLAYER_LEVEL"));
            s = s.Replace("{:PlayerLevel}", _playerModel.playerLevel.ToString());
            _recapTitle.text = s.ToString().ToUpper();

            _unlockableCurrentIndex = 0;
            // Adds one line per unlockable from the NEW_GAME_MODE text, with {:GameMode} replaced
            // by the unlockable's localized name. After the loop the cursor equals the count.
            while(_unlockableCurrentIndex < _lastUnlockablesCount)
            {
                _lineUnlockList.Add(Instantiate(_lineUnlockPrefab));
                _lineUnlockList.Last().transform.SetParent(_lineUnlockParent);
                // SetParent with a single argument keeps the world transform, so the local scale
                // is set back to 1 afterwards.
                _lineUnlockList.Last().transform.localScale = new Vector3(1, 1, 1);
                s = new StringBuilder(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "NEW_GAME_MODE"));
                s = s.Replace("{:GameMode}", _langService.GetText(_langService.LoadFileFromName("UI/Generic"), _lastUnlockables[_unlockableCurrentIndex].ToString().ToUpper()));
                _lineUnlockList.Last().InitPlayerLevelUpUnlockLine(s.ToString().ToUpper(), true);
                _unlockableCurrentIndex++;
            }

            // An energy cap line is added only when the cap at the current level differs from the
            // cap at lastPlayerLevel. For example, a cap of 60 before and 65 now gives a line
            // showing 65. Both levels must be valid indexes of the energy cap table.
            if (_playerModel.itemIdToPlayerLevelCap[ItemIdHelper.ENERGY_ID][_playerModel.playerLevel] != _playerModel.itemIdToPlayerLevelCap[ItemIdHelper.ENERGY_ID][_playerModel.lastPlayerLevel])
            {
                _lineUnlockList.Add(Instantiate(_lineUnlockPrefab));
                _lineUnlockList.Last().transform.SetParent(_lineUnlockParent);
                _lineUnlockList.Last().transform.localScale = new Vector3(1, 1, 1);
                s = new StringBuilder(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "ENERGY_CAP_INCREASE"));
                s = s.Replace("{:Quantity}", _playerModel.itemIdToPlayerLevelCap[ItemIdHelper.ENERGY_ID][_playerModel.playerLevel].ToString());
                _lineUnlockList.Last().InitPlayerLevelUpUnlockLine(s.ToString().ToUpper(), false);
                _playerModel.lastPlayerLevel = 0;
            }

            // The soldier level cap line is always added last, with the player level as its
            // quantity.
            _lineUnlockList.Add(Instantiate(_lineUnlockPrefab));
            _lineUnlockList.Last().transform.SetParent(_lineUnlockParent);
            _lineUnlockList.Last().transform.localScale = new Vector3(1, 1, 1);
            s = new StringBuilder(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "SOLDIER_LEVEL_CAP_INCREASED"));
            s = s.Replace("{:Quantity}", _playerModel.playerLevel.ToString());
            _lineUnlockList.Last().InitPlayerLevelUpUnlockLine(s.ToString().ToUpper(), false);
            refreshRewards();
        }

        private void ResetLineUnlock()
        {
            foreach (PlayerLevelUpUnlockLineWidget line in _lineUnlockList)
            {
                line.gameObject.SetActive(false);
                Destroy(line);
            }
            _lineUnlockList.Clear();
        }

        private void RefreshCommonElements()
        {
            // Exactly one panel is active per step. The canvas button shows on NEW_UNLOCK and
            // RECAP but not on TITLE, where the timer advances the sequence instead.
            _levelUpTitle.SetActive(_currentResultState == LEVEL_UP_STATE.TITLE);
            _levelUpRecap.SetActive(_currentResultState == LEVEL_UP_STATE.RECAP);
            _levelUpNewUnlock.SetActive(_currentResultState == LEVEL_UP_STATE.NEW_UNLOCK);

            _canvasButton.SetActive(_currentResultState == LEVEL_UP_STATE.NEW_UNLOCK || _currentResultState == LEVEL_UP_STATE.RECAP);
        }

        private void refreshRewards()
        {
            int count = 0;
            Sprite s;
            // Tiles are filled in the dictionary's enumeration order, one per rewarded item, each
            // labelled with its total.
            foreach(KeyValuePair<uint, int> pair in _rewardModel.playerRewardsTotal)
            {
                s = _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemsModel.itemIdToItemConfig[pair.Key].iconPath, AssetType.SPRITE) as Sprite;
                _rewardPool.GetTile(count).SetItemTile(s, pair.Value.ToString(), pair.Key);
                count++;
            }
            // EndOfRefresh receives the number of tiles used. The totals are then cleared, so a
            // later recap starts from an empty total.
            _rewardPool.EndOfRefresh(_rewardModel.playerRewardsTotal.Count);
            _rewardModel.playerRewardsTotal.Clear();
        }


        /// <summary>
        /// The int argument is ignored; every click advances the sequence by one step.
        /// </summary>
        private void OnContinueButtonClick(int a)
        {
            ChangeState();
        }

        /// <summary>
        /// ChangeState walks the steps in the order TITLE, NEW_UNLOCK, RECAP, and RECAP is the step
        /// that ends the screen.
        /// </summary>
        private enum LEVEL_UP_STATE
        {
            TITLE,
            NEW_UNLOCK,
            RECAP
        }
    }
}
