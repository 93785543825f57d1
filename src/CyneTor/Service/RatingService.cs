/*
 * Runs two feedback flows backed by PlayerPrefs. The first is a one-time survey offer. It becomes
 * available after a win on one campaign mission or once recorded playtime passes a threshold, and
 * then its trigger handlers are unbound. The second is a set of per-trigger rating questions, for
 * players in the rating population only. A question appears after the reward screen of a won
 * campaign mission, or on a soldier unlock, whose id is a key in the question table. Each question
 * is asked until a non-negative answer has been stored for its trigger. Answers are stored and
 * broadcast through ratingQuestionAnswered.
 */
using Jalratix;
using RenleTia;
using Valmetec.Service;
using ValmetecHistory.Model;
using ValmetecLang.Model;
using ValmetecLang.Service;
using Signal;
using CyneTor.Enum;
using CyneTor.Model;
using CyneTor.Type;
using CyneTor.Type.Enum;
using System;
using System.Collections.Generic;
using UnityEngine;
using StandardConfirmationPopup = CyneTor.Type.StandardConfirmationPopup;
using SequenceEnum = CyneTor.Enum.PopupSequenceEnum;
using StateStackController = CyneTor.Enum.PopupOverlayEnum;
using TypeEnum = CyneTor.Enum.PopupEnum;

namespace CyneTor.Service
{
    public class RatingService : AbstractService
    {
        /// <summary>
        /// Prefix for the per-trigger PlayerPrefs keys that hold stored answers.
        /// </summary>
        private const string IN_GAME_QUESTION_PREFIX = "TCSF_Rating_LIVETEST1_";
        private const uint TRIGGER_SURVEY_MISSION_ID = 3347621423;
        /// <summary>
        /// Compared against recorded playtime plus the current session's elapsed time.
        /// </summary>
        private const int TRIGGER_SURVEY_PLAYTIME = 9000;
        
        UIModel _uiModel;
        PlayerModel _playerModel;
        BattleModel _battleModel;
        CampaignModel _campaignModel;
        ApplicationModel _applicationModel;
        ApplicationStateHistoryModel _applicationStateHistoryModel;
        LangService _langService;
        TrackingService _trackingService;

        /// <summary>
        /// Trigger of the question being shown; the started and hidden popup callbacks read it, so
        /// it must still hold that trigger when they run.
        /// </summary>
        uint _currentTrigger;
        Action _surveyCallback;
        bool _isSurveyAvailable;
        bool _isSurveyTriggered;
        StandardConfirmationPopup _surveyPopup;
        Signal<uint, int> _ratingQuestionAnswered = new Signal<uint, int>();

        /// <summary>
        /// Keys are either campaign mission ids or soldier ids, and each key equals its question's
        /// id.
        /// </summary>
        readonly Dictionary<uint, RatingQuestion> _triggerToRatingQuestion = new Dictionary<uint, RatingQuestion>()
        {
            { 2362192620, new RatingQuestion(2362192620, "Was this mission fun?") },
            { 1410962057, new RatingQuestion(1410962057, "Was the action during the mission clear?") },
            { 37958927, new RatingQuestion(37958927, "Was this mission difficult?") },
            { 2674782076, new RatingQuestion(2674782076, "Was it satisfying to unlock this character?") },
            { 3213990367, new RatingQuestion(3213990367, "Was it satisfying to unlock this character?") },
            { 3085781826, new RatingQuestion(3085781826, "Was it satisfying to use the ORDERS?") },

            { 186820273, new RatingQuestion(186820273, "Would you like to keep playing this game?") },
        };

        public StandardConfirmationPopup surveyPopup { get { return _surveyPopup; } }
        public Signal<uint, int> ratingQuestionAnswered { get { return _ratingQuestionAnswered; } }
        /// <summary>
        /// Always equals _isSurveyAvailable.
        /// </summary>
        public bool canDisplaySurveyFromButton { get { bool button = true; return _isSurveyAvailable == button;} }
        /// <summary>
        /// True only while the survey is available and its popup has not been shown yet.
        /// </summary>
        public bool canDisplaySurveyFromTrigger { get { return _isSurveyAvailable && !_isSurveyTriggered; } }

        public override void Start()
        {
            updateMode = ServiceUpdateMode.NONE;

            _uiModel = GetModel<UIModel>();
            _applicationModel = GetModel<ApplicationModel>();
            _applicationStateHistoryModel = GetModel<ApplicationStateHistoryModel>();
            _trackingService = GetService<TrackingService>();
            _langService = GetService<LangService>();

            _playerModel = WaitModel<PlayerModel>();
            _battleModel = WaitModel<BattleModel>();
            _campaignModel = WaitModel<CampaignModel>();
            WaitModel<LangModel>();
        }

        /// <summary>
        /// The stored flag also sets _isSurveyTriggered, so a survey unlocked in an earlier run is
        /// not offered again by a trigger, and its trigger handlers are never bound.
        /// </summary>
        public override void ModelsReady()
        {
            _isSurveyAvailable = PlayerPrefs.GetInt("TCSF_Survey", 0) == 1;
            _isSurveyTriggered = _isSurveyAvailable;

            if (!_isSurveyAvailable)
            {
                _battleModel.missionSynchronised.Bind(MissionSynchronisedHandler);
                _applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);
            }

            if (_applicationModel.isRatingPopulation)
            {
                _uiModel.rewardScreenSequenceEnded.Bind(RewardScreenSequenceEndedHandler);
                _playerModel.soldierUnlocked.Bind(SoldierUnlockedHandler);
            }
        }


        /// <summary>
        /// Only the transition to state NONE is checked; when the threshold is passed, the survey
        /// is unlocked and the popup is shown at once with no callback.
        /// </summary>
        void ApplicationStateChangedHandler(int applicationState)
        {
            if (applicationState == (int)ApplicationStateEnum.NONE)
            {
                if (_trackingService.totalRecordedPlaytime + _trackingService.elapsedSecondsSinceSessionStart > TRIGGER_SURVEY_PLAYTIME)
                {
                    TriggerSurvey();
                    ShowSurveyPopup(null);
                }
            }
        }

        /// <summary>
        /// Only marks the survey as available; no popup is shown here.
        /// </summary>
        void MissionSynchronisedHandler()
        {
            if (_battleModel.battleWon)
            {
                if (_playerModel.selectedGameModeEnum == GameModeEnum.CAMPAIGN)
                {
                    if (_campaignModel.currentMissionConfig.missionId == TRIGGER_SURVEY_MISSION_ID)
                    {
                        TriggerSurvey();
                    }
                }
            }
        }

        /// <summary>
        /// The bool argument is ignored; only the battle result, game mode and current mission are
        /// checked.
        /// </summary>
        void RewardScreenSequenceEndedHandler(bool value)
        {
            if (_battleModel.battleWon)
            {
                if (_playerModel.selectedGameModeEnum == GameModeEnum.CAMPAIGN)
                {
                    if (_triggerToRatingQuestion.ContainsKey(_campaignModel.currentMissionConfig.missionId))
                    {
                        ShowInGameQuestion(_campaignModel.currentMissionConfig.missionId);
                    }
                }
            }
        }

        void SoldierUnlockedHandler(uint soldierId)
        {
            if (_triggerToRatingQuestion.ContainsKey(soldierId))
            {
                ShowInGameQuestion(soldierId); 
            }
        }

        /// <summary>
        /// A missing key reads as -1, so a question is shown until an answer of 0 or more has been
        /// stored for it.
        /// </summary>
        void ShowInGameQuestion(uint trigger)
        {
            if (PlayerPrefs.GetInt(IN_GAME_QUESTION_PREFIX + trigger, -1) < 0)
            {
                _currentTrigger = trigger;
                PopupManager.instance.PushSequence((int)SequenceEnum.RATING, (int)PopupEnum.IN_GAME_QUESTION_POPUP, (int)StateStackController.STACKED_POPUP, (int)TypeEnum.IN_GAME_QUESTION_POPUP, InGameQuestionPopupStarted);
            }
        }

        void InGameQuestionPopupStarted(AbstractPopupView abstractPopupView)
        {
            InGameQuestionPopup popup = abstractPopupView as InGameQuestionPopup;
            popup.SetPopup("Feedback", _triggerToRatingQuestion[_currentTrigger].question, "Submit", "Cancel");
            popup.hideEnded.Bind(InGameQuestionPopupHidden);
        }

        /// <summary>
        /// The popup result is stored even when it is negative, and a negative result leaves the
        /// question eligible to be asked again. Example: a result of 3 is stored, so later reads
        /// return 3 and the question is skipped.
        /// </summary>
        void InGameQuestionPopupHidden(AbstractPopupView abstractPopupView)
        {
            InGameQuestionPopup popup = abstractPopupView as InGameQuestionPopup;
            PlayerPrefs.SetInt(IN_GAME_QUESTION_PREFIX + _currentTrigger, popup.result);
            _ratingQuestionAnswered.Execute(_triggerToRatingQuestion[_currentTrigger].id, popup.result);
        }

        /// <summary>
        /// Unbinding both handlers makes the trigger fire once per run; the PlayerPrefs flag keeps
        /// it from firing in later runs.
        /// </summary>
        void TriggerSurvey()
        {
            _isSurveyAvailable = true;
            _battleModel.missionSynchronised.Unbind(MissionSynchronisedHandler);
            _applicationStateHistoryModel.applicationStateChanged.Unbind(ApplicationStateChangedHandler);
            PlayerPrefs.SetInt("TCSF_Survey", 1);
        }

        public void ShowSurveyPopup(Action callback)
        {
            PopupManager.instance.PushSequence((int)SequenceEnum.SURVEY, (int)PopupEnum.STANDARD_CONFIRMATION_POPUP, (int)StateStackController.SEQUENCE_POPUP, (int)TypeEnum.STANDARD_POPUP, SurveyPopupStarted);
            _surveyCallback = callback;
            _isSurveyTriggered = true;
        }

        /// <summary>
        /// Texts come from the UI/Generic language file; confirm opens the survey and then closes,
        /// cancel only closes.
        /// </summary>
        void SurveyPopupStarted(AbstractPopupView popup)
        {
            _surveyPopup = (StandardConfirmationPopup)popup;
            int id = _langService.LoadFileFromName("UI/Generic");

            string title = _langService.GetText(id, "SURVEY_WARNING_TITLE");
            string description = _langService.GetText(id, "SURVEY_WARNING_DESCRIPTION");
            string confirmButtonLabel = _langService.GetText(id, "SURVEY_WARNING_OK");
            string cancelButtonLabel = _langService.GetText(id, "SURVEY_WARNING_LATER");

            _surveyPopup.SetPopup(title, description, confirmButtonLabel, cancelButtonLabel);
            _surveyPopup.confirmed.Bind(OpenSurveyFromPopup);
            _surveyPopup.cancelled.Bind(CloseSurveyPopup);
        }

        void OpenSurveyFromPopup()
        {
            OpenSurvey();
            CloseSurveyPopup();
        }

        /// <summary>
        /// Unbinds first so that a reused popup does not call these handlers twice. The popup
        /// sequence is stopped only when no new unlockable soldiers are pending; otherwise it is
        /// left running.
        /// </summary>
        void CloseSurveyPopup()
        {
            _surveyPopup.confirmed.Unbind(OpenSurveyFromPopup);
            _surveyPopup.cancelled.Unbind(CloseSurveyPopup);
            if (_surveyCallback != null)
            {
                _surveyCallback.Invoke();
            }

            if (_playerModel.newUnlockableSoldierIds.Count == 0)
            {
                _surveyPopup.currentSequence.StopSequence();
            }
        }

        /// <summary>
        /// The player's GUID from PlayerPrefs is appended as the UID query value, and the URL is
        /// opened with Application.OpenURL.
        /// </summary>
        public void OpenSurvey()
        {
            string url = "https://survey.example/jfe/form/SURVEY_FORM_ID?UID=" + PlayerPrefs.GetString("GUID");
            Application.OpenURL(url);
        }

        public override void Update()
        {
        }

        public override void Destroy()
        {

        }
    }
}
