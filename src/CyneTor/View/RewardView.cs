/*
 * Runs the post-battle PvE result sequence: when the application state becomes REWARD_BATTLE_PVE
 * it shows a big victory or defeat title, then a result screen with the mission objective, then
 * the reward screen with MVP, objectives, reward tiles and buttons. A single Timer drives the
 * steps: each time it stops, OnTimerStoped reads _currentResultState to choose the next screen.
 * Initialize gathers models and services, and InitializationComplete must then set up the buttons
 * and bind the state handler. Both buttons end in CheckForPlayerUnlockableToDisplay, which chains
 * level-up, survey and new-soldier popups before dispatching the stored restore event.
 */
using Valmetec.View;
using ValmetecHistory.Model;
using RenleTia;
using ZalroZa;
using Valmetec.Type;
using CyneTor.Type;
using Valmetec.Event;
using ValmetecHistory.Event;
using CyneTor.Service;
using Jalratix;
using UnityEngine;
using UnityEngine.UI;
using CyneTor.Tool;
using CyneTor.Model;
using CyneTor.Helper;
using System.Collections.Generic;
using CyneTor.Widget;
using ValmetecLang.Model;
using ValmetecLang.Service;
using CyneTor.Type.Enum;

namespace CyneTor.View
{
    public class RewardView : AbstractView
    {
        /// <summary>
        /// Steps of the timed sequence; a victory goes through all three, while a defeat skips
        /// RESULT_SCREEN's display because RefreshResultScreenBigTitle already sets RESULT_SCREEN.
        /// </summary>
        public enum RESULT_STATE
        {
            BIG_TITLE,
            RESULT_SCREEN, 
            REWARD_SCREEN
        }


        [SerializeField]
        private GameObject _rootBackground;

        [SerializeField]
        private GameObject _rootRewardScreen;

        [SerializeField]
        private GameObject _rootResultScreen;

        [SerializeField]
        private GameObject _rootDefeatBackgroundScreen;

        [SerializeField]
        private CustomText _victoryTitle;

        [SerializeField]
        private CustomText _defeatTitle;

        [SerializeField]
        private CustomText _mvpName;

        [SerializeField]
        private CustomText _titleRewards;

        [SerializeField]
        private SF_StandardButton _continueButton;

        [SerializeField]
        private SF_StandardButton _soldierListButton;

        [SerializeField]
        private SF_StandardIconButton _battleRecapButton;

        [SerializeField]
        private Image _mvpPortrait;

        [SerializeField]
        private ItemPoolWidget _rewardList;

        [SerializeField]
        private MissionObjectiveWidget _missionObjectiveSimpleHeader;

        [SerializeField]
        private MissionObjectiveBiggerWidget _missionObjectivesHeader;

        [SerializeField]
        private GameObject _victoryBlock;

        [SerializeField]
        private GameObject _defeatBlock;

        [SerializeField]
        private RectTransform _rewardContent;        

        [SerializeField]
        private CustomText _bigTitle;
        [SerializeField]
        private GameObject _resultScreen;

        [SerializeField]
        private GameObject _defeatBackgroundImage;

        [SerializeField]
        private CustomText _resultTitle;
        #region Services
        private LoadAssetService _loadAssetService;
        #endregion
        #region Models
        private ApplicationStateHistoryModel _applicationStateHistoryModel;
        private ItemsModel _itemsModel;
        private PlayerModel _playerModel;
        private CampaignModel _campaignModel;
        private BattleModel _battleModel;
        private RewardModel _rewardModel;
        private ItemLocatorModel _itemLocatorModel;
        private LangService _langService;
        private BadgeNotificationService _badgeNotificationService;
        private CheckSoldierUpgradeService _checkSoldierUpgradeService;
        private UIModel _uiModel;
        private RatingService _ratingService;
        #endregion
        /// <summary>
        /// Created anew each time the reward state is entered, and stopped and disposed once the
        /// reward screen appears.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// Header object last shown by RefreshMissionObjectives, so it can be hidden before another
        /// header takes its place.
        /// </summary>
        private GameObject _currentHeader;
        /// <summary>
        /// Step already on screen; OnTimerStoped advances it by one per timer expiry.
        /// </summary>
        private RESULT_STATE _currentResultState;
        private TutorialService _tutorialService;
        /// <summary>
        /// Event held from a button press until the popup chain ends; null after Soldier List, so
        /// nothing is restored then.
        /// </summary>
        private IEvent _restoreEvent;


        public override void Initialize()
        {
            _applicationStateHistoryModel = GetModel<ApplicationStateHistoryModel>();
            _loadAssetService = GetService<LoadAssetService>();
            _rewardModel = GetModel<RewardModel>();
            _itemLocatorModel = GetModel<ItemLocatorModel>();
            _uiModel = GetModel<UIModel>();
            _langService = GetService<LangService>();
            _badgeNotificationService = GetService<BadgeNotificationService>();
            _checkSoldierUpgradeService = GetService<CheckSoldierUpgradeService>();
            _tutorialService = GetService<TutorialService>();
            _ratingService = GetService<RatingService>();

            // The models read during the sequence are taken through WaitModel; the LangModel
            // result is not stored.
            _battleModel = WaitModel<BattleModel>();
            _itemsModel = WaitModel<ItemsModel>();
            _playerModel = WaitModel<PlayerModel>();
            _campaignModel = WaitModel<CampaignModel>();
            WaitModel<LangModel>();

            // The reward list is set up once here, and RefreshRewards fills its tiles for each
            // battle.
            _rewardList.Init(true, true);
        }

        public override void InitializationComplete()
        {
            _victoryTitle.color = CustomColorHelper.SUN_YELLOW;
            _defeatTitle.color = CustomColorHelper.ALERT_RED;
            

            _continueButton.InitButton();
            // Each button gets the same label and callback for both its LEFT_ENABLED and
            // RIGHT_ENABLED states, so RefreshButtons can swap their sides with ChangeState alone;
            // the int passed to the callback is ignored.
            _continueButton.SetState((int)SF_StandardButton.STATE_NAME.LEFT_ENABLED, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "CONTINUE").ToUpper(), (a) => OnRestoreState(a));
            _continueButton.SetState((int)SF_StandardButton.STATE_NAME.RIGHT_ENABLED, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "CONTINUE").ToUpper(), (a) => OnRestoreState(a));

            _soldierListButton.InitButton();
            _soldierListButton.SetState((int)SF_StandardButton.STATE_NAME.LEFT_ENABLED, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "SOLDIER_LIST").ToUpper(), (a) => OnSoldierList(a));
            _soldierListButton.SetState((int)SF_StandardButton.STATE_NAME.RIGHT_ENABLED, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "SOLDIER_LIST").ToUpper(), (a) => OnSoldierList(a));
            
            _missionObjectivesHeader.Init();

            _missionObjectiveSimpleHeader.Init();

            // Binding and then calling the handler directly makes the view match the state that is
            // already current at startup, not just later changes.
            _applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);
            ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);
        }

        private void ApplicationStateChangedHandler(int state)
        {
            if (state == (int)ApplicationStateEnum.REWARD_BATTLE_PVE)
            {
                // Each entry into the reward state gets a fresh timer bound to OnTimerStoped,
                // since the previous one was disposed when the reward screen was reached.
                _timer = new Timer(3.0f, false);
                _timer.stopped.Bind(OnTimerStoped);  
                _rootBackground.SetActive(true);
                // The defeat backdrop is shown only for lost battles.
                _rootDefeatBackgroundScreen.SetActive(!_battleModel.battleWon);
                _rewardList.SetAlignmentType(false);
                _currentResultState = RESULT_STATE.BIG_TITLE;
                RefreshResultScreenBigTitle();
            }
            else
            {
                // Any other state hides all four roots, so the view is blank outside the reward
                // state.
                _rootBackground.SetActive(false);
                _rootRewardScreen.SetActive(false);
                _rootResultScreen.SetActive(false);
                _rootDefeatBackgroundScreen.SetActive(false);
            }
        }

        private void RefreshResultScreenBigTitle()
        {
            _rootRewardScreen.SetActive(false);
            _rootResultScreen.SetActive(true);
            _bigTitle.gameObject.SetActive(true);
            _bigTitle.text = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), _battleModel.battleWon ? "TITLE_VICTORY" : "TITLE_DEFEAT").ToUpper();
            _bigTitle.color = _battleModel.battleWon ? CustomColorHelper.SUN_YELLOW : CustomColorHelper.ALERT_RED;
            // On defeat the state jumps straight to RESULT_SCREEN, so the first timer expiry goes
            // from the big title to the reward screen: BIG_TITLE, then the timer stops, then
            // RESULT_SCREEN, then RefreshPVERewardScreen.
            if(!_battleModel.battleWon)
            {
                _currentResultState = RESULT_STATE.RESULT_SCREEN;
            }
            // The result block stays hidden while the big title is up; RefreshResultScreen shows
            // it on the next step.
            _resultScreen.SetActive(false);
            _timer.Start();
        }

        private void RefreshResultScreen()
        {
            _bigTitle.gameObject.SetActive(false);
            _resultTitle.text = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), _battleModel.battleWon ? "TITLE_VICTORY" : "TITLE_DEFEAT").ToUpper();
            _resultTitle.color = _battleModel.battleWon ? CustomColorHelper.SUN_YELLOW : CustomColorHelper.ALERT_RED;
            
            // The result screen uses the simple header; the reward screen later uses the bigger
            // one.
            _missionObjectiveSimpleHeader.SetObjective(_battleModel.missionObjective, true);

            _resultScreen.SetActive(true);
            // The same timer is started again, so its next expiry moves on to the reward screen.
            _timer.Start();
        }

        private void OnTimerStoped(Timer a)
        {   
            // The timer is reset before branching, because both RefreshResultScreen and the reward
            // step reuse or end this same instance.
            _timer.Reset(true);
            switch(_currentResultState)
            {
                case RESULT_STATE.BIG_TITLE:
                    _currentResultState = RESULT_STATE.RESULT_SCREEN;
                    RefreshResultScreen();
                break;

                case RESULT_STATE.RESULT_SCREEN:
                    _currentResultState = RESULT_STATE.REWARD_SCREEN;
                    // rewardScreenSequenceEnded fires and the tutorial service is told before the
                    // reward screen is built.
                    _uiModel.rewardScreenSequenceEnded.Execute(true);
                    _tutorialService.RewardScreenEventHandler(RESULT_STATE.REWARD_SCREEN);
                    RefreshPVERewardScreen();
                break;
            }
        }

        private void RefreshPVERewardScreen()
        {
            // The null check allows this to run when no timer was ever created; otherwise the
            // timed sequence ends here.
            if(_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
            }
            
            _rootResultScreen.SetActive(false);
            _rootRewardScreen.SetActive(true);
            RefreshMVP();
            RefreshMissionObjectives();

            // The victory and defeat blocks are mutually exclusive, and on defeat the result
            // screen's defeat image is hidden too.
            if (!_battleModel.battleWon)
            {
                _defeatBlock.SetActive(true);
                _victoryBlock.SetActive(false);
                _defeatBackgroundImage.SetActive(false);
            }
            else
            {
                _defeatBlock.SetActive(false);
                _victoryBlock.SetActive(true);
            }

            RefreshAll();

        }

        /// <summary>
        /// The order is buttons, title, layout, then tiles; RefreshRewardPanel sets the list's
        /// visibility and layout before RefreshRewards fills it.
        /// </summary>
        private void RefreshAll()
        {
            RefreshButtons();
            RefreshTitle();
            RefreshRewardPanel();
            RefreshRewards();
        }

        private void RefreshRewardPanel()
        {

            RectTransform rectReward = (RectTransform)_rewardList.transform;
            // The MVP portrait and name are shown for both outcomes; only the reward list and its
            // title depend on the battle being won.
            _mvpPortrait.gameObject.SetActive(true);
            _mvpName.gameObject.SetActive(true);

            if (!_battleModel.battleWon)
            {
                _rewardList.gameObject.SetActive(false);
                _titleRewards.gameObject.SetActive(false);

            }
            else
            {
                _rewardList.gameObject.SetActive(true);
                _titleRewards.gameObject.SetActive(true);


                // The left and right offsets of the reward list become zero while its vertical
                // offsets are kept.
                rectReward.offsetMin = new Vector2(0.0f, rectReward.offsetMin.y);
                rectReward.offsetMax = new Vector2(0.0f, rectReward.offsetMax.y);

                // The content is pinned bottom-left and stretched vertically, so it lays out from
                // the left edge; its horizontal offsets are then zeroed in the same way.
                _rewardContent.pivot = new Vector2(0.0f, 0.0f);
                _rewardContent.anchorMin = new Vector2(0.0f, 0.0f);
                _rewardContent.anchorMax = new Vector2(0.0f, 1.0f);

                _rewardContent.offsetMin = new Vector2(0.0f, _rewardContent.offsetMin.y);
                _rewardContent.offsetMax = new Vector2(0.0f, _rewardContent.offsetMax.y);
            }
            
        }

        private void RefreshRewards()
        {
            // i advances for every entry, the searched item included, so a tile index matches the
            // entry's position in the enumeration of battleRewards.
            int i = 0;
            bool _searchedItemAppeared = false;

            // The searched-item tile is hidden first, so it appears only if this refresh sets it
            // again.
            _rewardList.HideSearchedTile();

            foreach (KeyValuePair<uint, int> entry in _rewardModel.battleRewards)
            {
                // A reward matching the last searched item goes to the dedicated searched tile
                // with the gained amount and the player's total; both item ids must exist in
                // itemIdToItemConfig and itemIdToQuantity.
                if(entry.Key == _itemLocatorModel.lastItemIdSearched)
                {
                    _rewardList.SetSearchedItemTile(entry.Value.ToString(), _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemsModel.itemIdToItemConfig[entry.Key].iconPath, AssetType.Sprite) as Sprite, _itemLocatorModel.lastItemIdSearched, _playerModel.itemIdToQuantity[_itemLocatorModel.lastItemIdSearched].ToString());
                    _searchedItemAppeared = true;
                }
                else
                {
                    _rewardList.GetTile(i).SetItemTile(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemsModel.itemIdToItemConfig[entry.Key].iconPath, AssetType.Sprite) as Sprite, entry.Value.ToString(), entry.Key, false);
                }

                ++i;
            }

            // Display the Item even if not battleReward. 

            if(!_searchedItemAppeared && _itemLocatorModel.lastItemIdSearched != 0)
            {
                // When the searched item was not won but an id is set (not 0), its tile still
                // shows with a gained amount of "0" and the player's current quantity.
                _rewardList.SetSearchedItemTile("0", _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemsModel.itemIdToItemConfig[_itemLocatorModel.lastItemIdSearched].iconPath, AssetType.Sprite) as Sprite, _itemLocatorModel.lastItemIdSearched, _playerModel.itemIdToQuantity[_itemLocatorModel.lastItemIdSearched].ToString());
            }

            // The count passed includes the searched entry if it was among the rewards.
            _rewardList.EndOfRefresh(_rewardModel.battleRewards.Count);

        }

        private void RefreshButtons()
        {
            // Default layout puts Soldier List on the left and Continue on the right; a defeat
            // swaps them.
            _soldierListButton.ChangeState((int)SF_StandardButton.STATE_NAME.LEFT_ENABLED);
            _continueButton.ChangeState((int)SF_StandardButton.STATE_NAME.RIGHT_ENABLED);
            _battleRecapButton.gameObject.SetActive(true);
            _soldierListButton.gameObject.SetActive(true);
            
            if(!_battleModel.battleWon)
            {
                _soldierListButton.ChangeState((int)SF_StandardButton.STATE_NAME.RIGHT_ENABLED);
                _continueButton.ChangeState((int)SF_StandardButton.STATE_NAME.LEFT_ENABLED);
                
            }
            // The badge on Soldier List depends on AreSoldiersUpgradable(1).
            _badgeNotificationService.DisplayBadgeNotification(_soldierListButton, _checkSoldierUpgradeService.AreSoldiersUpgradable(1));

        }

        private void RefreshTitle()
        {
            _victoryTitle.text = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), _battleModel.battleWon ? "TITLE_VICTORY" : "TITLE_DEFEAT").ToUpper();
        }

        private void RefreshToNoSpecialHeader()
        {
            _missionObjectivesHeader.gameObject.SetActive(false);
            if (_currentHeader != null)
            {
                _currentHeader.SetActive(false);
            }
        }

        private void RefreshMissionObjectives()
        {
            // Only a different header is hidden here, because the bigger header's visibility is
            // set just below.
            if (_currentHeader != null && _currentHeader != _missionObjectivesHeader.gameObject)
            {
                _currentHeader.SetActive(false);
            }
            if (_battleModel.battleWon)
            {
                _currentHeader = _missionObjectivesHeader.gameObject;
                _missionObjectivesHeader.gameObject.SetActive(true);
                _missionObjectivesHeader.SetObjective(_battleModel.missionObjective, false);
                _missionObjectivesHeader.SetTimeObjective(StringFormatHelper.SecondToTime((int)_campaignModel.currentMissionConfig.objectiveTimeOut));
                // diff is the time left against the objective's time limit; a negative value means
                // the battle ran over.
                float diff = _campaignModel.currentMissionConfig.objectiveTimeOut - _battleModel.battleDuration;
                if (diff < 0)
                {
                    //Rounding up the second 
                    if (diff > -1)
                    {
                        // An overrun of under a second is shown as one second, e.g. limit 300 and
                        // duration 300.4 give diff -0.4, which becomes -1, shown as "-" plus
                        // SecondToTime(1); at 305.7 the cast gives (int)-5.7 = -5, then times -1
                        // gives 5.
                        diff = -1;
                    }
                    _missionObjectivesHeader.SetTimeDifference("-" + StringFormatHelper.SecondToTime((int)diff * -1));
                }
                else
                {
                    // A battle finished within the limit shows no difference.
                    _missionObjectivesHeader.HideDifferenceTime();
                }
                // The dead icons count the allied recaps whose isDead is true.
                _missionObjectivesHeader.SetDeadIcons(_battleModel.alliesCharacterRecaps.FindAll(new System.Predicate<CharacterRecap>((recap) => recap.isDead == true)).Count);

            }else
            {
                // On defeat the bigger header is still recorded as current but kept hidden.
                _currentHeader = _missionObjectivesHeader.gameObject;
                _missionObjectivesHeader.gameObject.SetActive(false);
            }

        }

        private void RefreshMVP()
        {
            // The portrait is loaded from the UI asset bundle by the MVP soldier config's
            // portraitLarge path.
            _mvpPortrait.sprite = _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _battleModel.mvpCharacterRecap.soldierConfig.portraitLarge, AssetType.Sprite) as Sprite;
            _mvpName.text = _battleModel.mvpCharacterRecap.soldierConfig.fullName.ToUpper();
            // The MVP name turns red if that soldier died.
            _mvpName.color = _battleModel.mvpCharacterRecap.isDead ? CustomColorHelper.ALERT_RED : CustomColorHelper.PUR_WHITE;
        }

        private void OnRestoreState(int a)
        {
            // Continue stores a restore event rather than dispatching it, so the popup chain can
            // run first.
            _restoreEvent = new ApplicationStateEvent(ApplicationStateEvent.RESTORE_STATE, 0);

            CheckForPlayerUnlockableToDisplay();
        }

        private void OnSoldierList(int a)
        {
            // Soldier List changes state right away and clears the restore event, so the chain
            // only shows popups and restores nothing.
            Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, 3));
            _restoreEvent = null;

            CheckForPlayerUnlockableToDisplay();
        }

        private void CheckForPlayerUnlockableToDisplay()
        {
            // Priority order: level-up state change, then survey, then new-soldier popup, then the
            // restore event; only the first matching branch runs, so a level-up never dispatches
            // the restore event here.
            if (_playerModel.playerHasLeveledUp)
                Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, 13));
            else if (_ratingService.canDisplaySurveyFromTrigger)
            {
                // The survey is given this method as its callback, so the chain is checked again
                // after the survey.
                _ratingService.ShowSurveyPopup(CheckForPlayerUnlockableToDisplay);
            }
            else if (_playerModel.newUnlockableSoldierIds.Count > 0)
            {
                // Without an open survey popup a new popup sequence is pushed; with one, the
                // new-soldier view joins the survey's current sequence.
                if (_ratingService.surveyPopup == null)
                {

                    PopupManager.instance.PushSequence(5, 2, 1, 13, OnNewSoldierAvailablePopupStarted);
                }
                else
                {
                    _ratingService.surveyPopup.currentSequence.PushView(13, OnNewSoldierAvailablePopupStarted);
                }
            }
            else if (_restoreEvent != null)
            {
                Dispatcher.Dispatch(_restoreEvent);
            }
        }

        private void OnNewSoldierAvailablePopupStarted(AbstractPopupView popup)
        {
            // The cast assumes the view pushed for this callback is a NewSoldierAvailablePopup.
            NewSoldierAvailablePopup newSoldierAvailablepopup = (NewSoldierAvailablePopup)popup;

            // The popup receives _restoreEvent, null after Soldier List, along with the first
            // unlockable soldier id.
            newSoldierAvailablepopup.SetPopup(_checkSoldierUpgradeService.GetFirstUnlockableSoldierId(), _restoreEvent, null);
        }

    }
}
