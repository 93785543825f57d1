/*
 * Collects gameplay, UI and session telemetry and sends it as events with JSON attributes through
 * RennovioManager, plus one tutorial-completion event through AppsFlyer. Start resolves services
 * and models, binds application-level signals (button clicks, popups, badges, state changes) and
 * starts both SDKs. Player-level signals are bound only after both the Rennovio init callback has
 * reported success and ModelsReady has run. Each handler reads model state at the moment its
 * signal fires, builds a JObject and passes its string form to SendTrackingEvent. Shared fields
 * join related events: a click and a state change combine into one UI_SCENE event, and a mission's
 * start records squad slots and a match id that its end event reuses.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Jalratix;
using RenleTia;
using CyneTor.Model;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Type;
using CyneTor.Type.Enum;
using RennoVio;
using PopupIdEnum = CyneTor.Enum.PopupEnum;

namespace CyneTor.Service
{
    /// <summary>
    /// The base class drives Start, ModelsReady, Paused, Resumed and Destroy through overrides.
    /// Every other entry point is a signal handler bound during initialization, so nothing here
    /// runs on a per-frame basis.
    /// </summary>
    public class TrackingService : Valmetec.Service.AbstractService
    {
        /// <summary>
        /// Passed to AppsFlyer.setMinTimeBetweenSessions during AppsFlyer initialization; the unit
        /// is whatever that SDK expects.
        /// </summary>
        private const int MIN_TIME_BETWEEN_SESSIONS = 500;

        private ApplicationModel _applicationModel;
        /// <summary>
        /// Set by ModelsReady. Together with _isConnected it gates player tracking and the pause
        /// and resume session events.
        /// </summary>
        private bool _isReady;
        private ValmetecHistory.Model.ApplicationStateHistoryModel _applicationStateHistoryModel;
        private PlayerModel _playerModel;
        private BattleModel _battleModel;
        private OrdersModel _ordersModel;
        private CampaignModel _campaignModel;
        private EventModel _eventModel;
        private SoldiersModel _soldiersModel;
        private ItemsModel _itemsModel;
        private ItemLocatorModel _itemLocatorModel;
        private ObjectiveModel _objectiveModel;
        private TutorialModel _tutorialModel;
        private RatingService _ratingService;
        private BadgeNotificationService _badgeNotificationService;
        private CheckSoldierUpgradeService _checkSoldierUpgradeService;

        /// <summary>
        /// Holds the success flag from the Rennovio initialized callback and stays false until that
        /// callback fires.
        /// </summary>
        private bool _isConnected;
        /// <summary>
        /// Ordinal of this launch among launches on the same UTC day, computed once in
        /// InitializeApplicationTracking and sent with daily-objective events.
        /// </summary>
        private int _sessionDailyCount;

        /// <summary>
        /// ApplicationStateChangedHandler rotates the current id into the previous one. Both are
        /// read when the UI, new-soldier and consent events are built.
        /// </summary>
        private int _currentApplicationStateId;
        private int _lastApplicationStateId;
        /// <summary>
        /// Time.time of the last UI_SCENE event, or of initialization, used as the start of the
        /// ui_time interval.
        /// </summary>
        private float _lastApplicationStateTime;
        private float _lastTutorialStepTime;
        private float _lastConsentPopupTime;
        /// <summary>
        /// Built in MissionPreparedHandler and echoed by the battle end event, so the start and end
        /// of one battle carry the same id.
        /// </summary>
        private uint _lastPveMatchId;
        private uint _lastUnlockableSoldierId;
        /// <summary>
        /// Map soldier and order ids to zero-based squad slots. They are rebuilt at each mission
        /// start and read at mission end to name per-slot attributes.
        /// </summary>
        private Dictionary<uint, int> _lastPveOrderIdToIndex = new Dictionary<uint, int>();
        private Dictionary<uint, int> _lastPveSoldierIdToIndex = new Dictionary<uint, int>();
        /// <summary>
        /// Ids are only ever added to this list, so each objective is reported as completed at most
        /// once for the lifetime of the service.
        /// </summary>
        private List<uint> _lastCompletedObjectiveIds = new List<uint>();
        /// <summary>
        /// The last click is kept until the next click. The button state changes only when the
        /// clicked button is a state button, so after a plain button the previous state carries
        /// over.
        /// </summary>
        private AbstractButton _lastButtonClicked;
        private ButtonStateEnum _lastButtonStateClicked;
        /// <summary>
        /// Pairing flags: UI_SCENE is sent when both are true, from whichever handler sets the
        /// second one, and both are reset after sending.
        /// </summary>
        private bool _buttonClickTracked;
        private bool _applicationChangeTracked;
        /// <summary>
        /// Objects currently showing a badge. BadgeNotificationUpdatedHandler fills it and each
        /// UI_SCENE event clears it.
        /// </summary>
        private List<GameObject> _lastBadgeNotifications = new List<GameObject>();
        /// <summary>
        /// All are Time.time values. Resumed shifts _applicationStartTime forward by the pause
        /// length so that paused time is left out.
        /// </summary>
        private float _pauseStartTime;
        private float _sessionStartTime;
        private float _applicationStartTime;
        /// <summary>
        /// Seconds summed across sessions, loaded from and saved to the "TCSF_Playtime" PlayerPref.
        /// </summary>
        private int _totalRecordedPlaytime;

        public int totalRecordedPlaytime
        {
            get { return _totalRecordedPlaytime; }
        }

        public int elapsedSecondsSinceSessionStart
        {
            // Until the first mobile.start, _sessionStartTime is 0, so this counts from the start
            // of Time.time. The result is rounded to the nearest second, e.g. 12.6 becomes 13.
            get { return Mathf.RoundToInt(Time.time - _sessionStartTime); }
        }

        public int elapsedSecondsSinceApplicationStart
        {
            // Since Resumed moves the start time forward by each pause length, this counts only
            // time spent unpaused.
            get { return Mathf.RoundToInt(Time.time - _applicationStartTime); }
        }

        public string dnaProfileID
        {
            // Reads the profile id through the Rennovio facade's authentication client, so it
            // depends on that client already holding session info.
            get { return RennovioManager.Instance.facade.getAuthenticationClient().getSessionInfo().getProfileId().getTextUtf8(); }
        }

        public override void Start()
        {
            updateMode = ServiceUpdateMode.NONE;

            // These services and the models fetched with GetModel are needed right away by
            // InitializeApplicationTracking.
            _ratingService = AbstractContextAccessor.GetService<RatingService>(this);
            _badgeNotificationService = AbstractContextAccessor.GetService<BadgeNotificationService>(this);
            _checkSoldierUpgradeService = AbstractContextAccessor.GetService<CheckSoldierUpgradeService>(this);
            _applicationStateHistoryModel = AbstractContextAccessor.GetModel<ValmetecHistory.Model.ApplicationStateHistoryModel>(this);
            _applicationModel = AbstractContextAccessor.GetModel<ApplicationModel>(this);
            _itemLocatorModel = AbstractContextAccessor.GetModel<ItemLocatorModel>(this);

            // WaitModel results are read only by player-tracking handlers, which are bound after
            // ModelsReady.
            _playerModel = WaitModel<PlayerModel>();
            _battleModel = WaitModel<BattleModel>();
            _ordersModel = WaitModel<OrdersModel>();
            _campaignModel = WaitModel<CampaignModel>();
            _eventModel = WaitModel<EventModel>();
            _soldiersModel = WaitModel<SoldiersModel>();
            _itemsModel = WaitModel<ItemsModel>();
            _objectiveModel = WaitModel<ObjectiveModel>();
            _tutorialModel = WaitModel<TutorialModel>();

            // Application tracking runs first and uses _badgeNotificationService and
            // _applicationStateHistoryModel, which must already be assigned above.
            InitializeApplicationTracking();
            InitializeAppsFlyer();
            InitializeRennovio();
        }

        private void InitializeAppsFlyer()
        {
            // The game SKU from the application model serves as the AppsFlyer app id.
            AppsFlyer.setAppID(_applicationModel.gameSku);
            AppsFlyer.setMinTimeBetweenSessions(MIN_TIME_BETWEEN_SESSIONS);
            AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
        }

        private void InitializeRennovio()
        {
            // Device and account attributes are serialized to a JSON string for Init.
            // gameAccountID falls back to an empty string when the "GUID" pref is missing.
            var attributes = new Newtonsoft.Json.Linq.JObject
            (
                new Newtonsoft.Json.Linq.JProperty("machineId", _applicationModel.machineId),
                new Newtonsoft.Json.Linq.JProperty("osVersion", _applicationModel.osVersion),
                new Newtonsoft.Json.Linq.JProperty("hardware", _applicationModel.hardware),
                new Newtonsoft.Json.Linq.JProperty("providerAuth", "SilentLogin"),
                new Newtonsoft.Json.Linq.JProperty("subVersion", "Beta"),
                new Newtonsoft.Json.Linq.JProperty("playerID", "NOT_DEFINED"),
                new Newtonsoft.Json.Linq.JProperty("gameAccountID", PlayerPrefs.GetString("GUID", string.Empty)),
                new Newtonsoft.Json.Linq.JProperty("installDate", _applicationModel.GetInstallDate().ToString())
            );

            // Init de base
            RennovioManager.Instance.Init("YOUR_RENNOVIO_APP_ID",
                _applicationModel.buildId,
                "LIVETEST1",
                attributes.ToString(),
                "{}",
                null,
                _applicationModel.gameSku);

            // Bound after Init. The handler unbinds itself, so it handles only the first
            // notification.
            RennovioManager.Instance.initialized.Bind(RennovioInitializedHandler);
        }

        /// <summary>
        /// If the models are already ready, player tracking starts now; otherwise ModelsReady
        /// starts it. On failure _isConnected stays false, and neither player tracking nor the
        /// pause and resume session events run.
        /// </summary>
        private void RennovioInitializedHandler(bool success)
        {
            _isConnected = success;
            RennovioManager.Instance.initialized.Unbind(RennovioInitializedHandler);

            if (_isConnected && _isReady)
            {
                InitializePlayerTracking();
            }
        }

        /// <summary>
        /// Counterpart of RennovioInitializedHandler: whichever of the two runs second calls
        /// InitializePlayerTracking, so each order of arrival leads to one call.
        /// </summary>
        public override void ModelsReady()
        {
            _isReady = true;

            if (_isConnected)
            {
                InitializePlayerTracking();
            }
        }

        /// <summary>
        /// Daily count: a stored count of 2 with a stored day key equal to today gives 3. A
        /// different stored key gives 1, and today's key is saved.
        /// </summary>
        private void InitializeApplicationTracking()
        {
            // The UTC year and the day of year are added into one int, which is only compared for
            // equality with the stored key.
            int today = DateTime.UtcNow.Year + DateTime.UtcNow.DayOfYear;
            // Defaulting to today makes a first launch count as the same day, so the default
            // stored count of 0 plus 1 gives 1.
            int sessionLastDate = PlayerPrefs.GetInt("TCSF_Session_Last_Date", today);
            int sessionDailyCount = (sessionLastDate == today) ? PlayerPrefs.GetInt("TCSF_Session_Daily_Count", 0) + 1 : 1;

            if (today != sessionLastDate)
            {
                PlayerPrefs.SetInt("TCSF_Session_Last_Date", today);
            }

            PlayerPrefs.SetInt("TCSF_Session_Daily_Count", sessionDailyCount);

            _sessionDailyCount = sessionDailyCount;
            // Seeds the previous state and the UI timer, so the first UI_SCENE has a baseline.
            _lastApplicationStateId = _applicationStateHistoryModel.currentStateId;
            _lastApplicationStateTime = UnityEngine.Time.time;
            // Loads playtime accumulated by earlier runs; SendMobileStopTrackingEvent adds to it
            // and saves it back.
            _totalRecordedPlaytime = PlayerPrefs.GetInt("TCSF_Playtime", 0);

            // These four bindings feed the UI_SCENE, badge and popup tracking and are made whether
            // or not Rennovio is connected.
            ButtonManager.instance.buttonClicked.Bind(ButtonClickedHandler);
            _badgeNotificationService.badgeNotificationUpdated.Bind(BadgeNotificationUpdatedHandler);
            _applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);
            PopupManager.instance.currentPopupChanged.Bind(PopupChangedHandler);
        }

        private void InitializePlayerTracking()
        {
            // On a first session, player.info waits for the advertising id.
            // SendPlayerInfoTrackingEvent then marks the first session as handled.
            if (ApplicationModel.GetFirstSession())
            {
                _applicationModel.advertisingIdChanged.Bind(SendPlayerInfoTrackingEvent);
                _applicationModel.GetAdvertisingId();
            }

            // These handlers read _playerModel and the other waited models, which is why binding
            // waits until both readiness flags are set.
            _playerModel.soldierUnlocked.Bind(SoldierUnlockedHandler);
            _playerModel.playerLevelChanged.Bind(PlayerLevelChangedHandler);
            _playerModel.campaignCompletionUpdated.Bind(CampaignCompletionUpdatedHandler);
            _playerModel.itemStock.itemQuantitiesChanged.Bind(ItemQuantitiesChangedHandler);
            _playerModel.soldierTrained.Bind(SoldierTrainedHandler);
            _playerModel.soldierRankUpgraded.Bind(SoldierRankUpgradedHandler);
            _playerModel.soldierModEquipped.Bind(SoldierGearEquippedHandler);
            _playerModel.soldierModLevelUpgraded.Bind(SoldierModLevelUpgradedHandler);
            _playerModel.soldierWeaponChanged.Bind(SoldierWeaponChangedHandler);
            _battleModel.missionPrepared.Bind(MissionPreparedHandler);
            _battleModel.missionSynchronised.Bind(MissionSynchronisedHandler);
            _playerModel.simulateMissionEnded.Bind(SimulateMissionEndedHandler);
            _playerModel.selectedOrdersChanged.Bind(SelectedOrdersChangedHandler);
            _playerModel.dailyObjectiveCompleted.Bind(ObjectiveCompletedHandler);
            _playerModel.dailyObjectiveClaimed.Bind(ObjectiveClaimedHandler);
            _tutorialModel.tutorialInfoUpdated.Bind(TutorialInfoUpdatedHandler);
            _tutorialModel.tutorialEnded.Bind(TutorialEndedHandler);
            _ratingService.ratingQuestionAnswered.Bind(RatingQuestionAnsweredHandler);
        }

        /// <summary>
        /// Returns early before ModelsReady. The HasCallback checks let it run even when player
        /// tracking was never bound, for example when Rennovio did not connect.
        /// </summary>
        private void UnbindModels()
        {
            if (!_isReady) return;

            if (_badgeNotificationService != null && _badgeNotificationService.badgeNotificationUpdated.HasCallback(BadgeNotificationUpdatedHandler))
            {
                _badgeNotificationService.badgeNotificationUpdated.Unbind(BadgeNotificationUpdatedHandler);
            }

            if (_applicationStateHistoryModel != null && _applicationStateHistoryModel.applicationStateChanged.HasCallback(ApplicationStateChangedHandler))
            {
                _applicationStateHistoryModel.applicationStateChanged.Unbind(ApplicationStateChangedHandler);
            }

            if (_battleModel != null)
            {
                if (_battleModel.missionPrepared.HasCallback(MissionPreparedHandler))
                {
                    _battleModel.missionPrepared.Unbind(MissionPreparedHandler);
                }

                if (_battleModel.missionSynchronised.HasCallback(MissionSynchronisedHandler))
                {
                    _battleModel.missionSynchronised.Unbind(MissionSynchronisedHandler);
                }
            }


            if (_playerModel != null)
            {
                if (_playerModel.soldierUnlocked.HasCallback(SoldierUnlockedHandler))
                {
                    _playerModel.soldierUnlocked.Unbind(SoldierUnlockedHandler);
                }

                if (_playerModel.playerLevelChanged.HasCallback(PlayerLevelChangedHandler))
                {
                    _playerModel.playerLevelChanged.Unbind(PlayerLevelChangedHandler);
                }

                if (_playerModel.campaignCompletionUpdated.HasCallback(CampaignCompletionUpdatedHandler))
                {
                    _playerModel.campaignCompletionUpdated.Unbind(CampaignCompletionUpdatedHandler);
                }

                if (_playerModel.itemStock.itemQuantitiesChanged.HasCallback(ItemQuantitiesChangedHandler))
                {
                    _playerModel.itemStock.itemQuantitiesChanged.Unbind(ItemQuantitiesChangedHandler);
                }

                if (_playerModel.soldierTrained.HasCallback(SoldierTrainedHandler))
                {
                    _playerModel.soldierTrained.Unbind(SoldierTrainedHandler);
                }

                if (_playerModel.soldierRankUpgraded.HasCallback(SoldierRankUpgradedHandler))
                {
                    _playerModel.soldierRankUpgraded.Unbind(SoldierRankUpgradedHandler);
                }

                if (_playerModel.soldierModEquipped.HasCallback(SoldierGearEquippedHandler))
                {
                    _playerModel.soldierModEquipped.Unbind(SoldierGearEquippedHandler);
                }

                if (_playerModel.soldierModLevelUpgraded.HasCallback(SoldierModLevelUpgradedHandler))
                {
                    _playerModel.soldierModLevelUpgraded.Unbind(SoldierModLevelUpgradedHandler);
                }

                if (_playerModel.soldierWeaponChanged.HasCallback(SoldierWeaponChangedHandler))
                {
                    _playerModel.soldierWeaponChanged.Unbind(SoldierWeaponChangedHandler);
                }

                if (_playerModel.simulateMissionEnded.HasCallback(SimulateMissionEndedHandler))
                {
                    _playerModel.simulateMissionEnded.Unbind(SimulateMissionEndedHandler);
                }

                if (_playerModel.selectedOrdersChanged.HasCallback(SelectedOrdersChangedHandler))
                {
                    _playerModel.selectedOrdersChanged.Unbind(SelectedOrdersChangedHandler);
                }

                if (_playerModel.dailyObjectiveCompleted.HasCallback(ObjectiveCompletedHandler))
                {
                    _playerModel.dailyObjectiveCompleted.Unbind(ObjectiveCompletedHandler);
                }

                if (_playerModel.dailyObjectiveClaimed.HasCallback(ObjectiveClaimedHandler))
                {
                    _playerModel.dailyObjectiveClaimed.Unbind(ObjectiveClaimedHandler);
                }
            }
        }

        public override void Update()
        {
        }

        private string GetPlayerProgress()
        {
            // The player level as a string, sent as playerProgress in mobile.start and
            // mobile.stop.
            return _playerModel.playerLevel.ToString();
        }

        public void SendTrackingEvent(string name, string attributes = "{}")
        {
            // Every Rennovio event in this class passes through here. The attributes argument is a
            // JSON object string and defaults to an empty object.
            var trackingResult = RennovioManager.Instance.SendEvent(name, attributes);
        }

        public void SendAppsFlyerTrackingEvent(string name, Dictionary<string, string> attributes)
        {
            // Within this class only tutorial completion is sent this way.
            AppsFlyer.trackRichEvent(name, attributes);
        }

        private void PopupChangedHandler(AbstractPopupView popup)
        {
            if (popup.popupId == (int)PopupIdEnum.NEW_SOLDIER)
            {
                // The soldier id is captured while the popup opens because it is reported only
                // when the popup closes.
                _lastUnlockableSoldierId = _checkSoldierUpgradeService.GetFirstUnlockableSoldierId();
                // The close handler unbinds itself, so each showing of the popup produces one
                // close event.
                popup.hideStarted.Bind(SendNewSoldierPopupClosedTrackingEvent);
            }
            else if (popup.popupId == (int)PopupIdEnum.GDPR)
            {
                // Start of the consent popup duration, which is measured until the popup has
                // finished hiding.
                _lastConsentPopupTime = Time.time;
                popup.hideEnded.Bind(SendConsentPopupClosedTrackingEvent);
                SendConsentPopupDisplayedTrackingEvent();
            }
        }

        /// <summary>
        /// Each activation adds the object, so a repeated activation adds it again. A deactivation
        /// removes one occurrence.
        /// </summary>
        private void BadgeNotificationUpdatedHandler(UnityEngine.Transform uiElement, bool active)
        {
            if (active)
            {
                _lastBadgeNotifications.Add(uiElement.gameObject);
            }
            else if (_lastBadgeNotifications.Contains(uiElement.gameObject))
            {
                _lastBadgeNotifications.Remove(uiElement.gameObject);
            }
        }

        /// <summary>
        /// If a state change has already arrived, UI_SCENE is sent now; otherwise
        /// ApplicationStateChangedHandler sends it when the change arrives.
        /// </summary>
        private void ButtonClickedHandler(AbstractButton button)
        {
            _lastButtonClicked = button;
            _buttonClickTracked = true;

            SF_AbstractStateButton stateButton = button as SF_AbstractStateButton;
            if (stateButton != null)
            {
                // Non-state buttons leave _lastButtonStateClicked at its previous value.
                _lastButtonStateClicked = (ButtonStateEnum)stateButton.currentStateId;
            }

            if (_applicationChangeTracked)
            {
                SendUITrackingEvent();
            }
        }

        /// <summary>
        /// The current id moves into the previous slot before the new id is stored, so the event
        /// reports a from-to pair.
        /// </summary>
        private void ApplicationStateChangedHandler(int newApplicationStateId)
        {
            _lastApplicationStateId = _currentApplicationStateId;
            _currentApplicationStateId = newApplicationStateId;
            _applicationChangeTracked = true;

            if (_buttonClickTracked)
            {
                SendUITrackingEvent();
            }
        }

        private void SendPlayerInfoTrackingEvent(string advertisingId)
        {
            // Unbinds first, so later advertising id changes do not send player.info again.
            _applicationModel.advertisingIdChanged.Unbind(SendPlayerInfoTrackingEvent);

            var attributes = new Newtonsoft.Json.Linq.JObject
            (
                new Newtonsoft.Json.Linq.JProperty("acq_marketing_id", advertisingId)
            );

            SendTrackingEvent("player.info", attributes.ToString());

            // Marks the first session as handled through ApplicationModel once the event has gone
            // out.
            ApplicationModel.SetFirstSession();
        }

        private void SendUITrackingEvent()
        {
            // Example: the last UI event came at 25.4 s and this one at 40 s, so ui_time is
            // round(14.6) = 15.
            int elapsedTimeSeconds = Mathf.RoundToInt(UnityEngine.Time.time - _lastApplicationStateTime);
            // True when the clicked button's object was showing a badge at any point since the
            // previous UI event.
            bool badgeNotification = _lastButtonClicked != null && _lastBadgeNotifications.Contains(_lastButtonClicked.gameObject);

            var attributes = new Newtonsoft.Json.Linq.JObject
            (
                new Newtonsoft.Json.Linq.JProperty("ui_application_state", ApplicationStateHelper.GetName(_currentApplicationStateId)),
                new Newtonsoft.Json.Linq.JProperty("ui_previous_state", ApplicationStateHelper.GetName(_lastApplicationStateId)),
                new Newtonsoft.Json.Linq.JProperty("ui_button", (_lastButtonClicked != null) ? _lastButtonClicked.gameObject.name : string.Empty),
                new Newtonsoft.Json.Linq.JProperty("ui_button_state", _lastButtonStateClicked.ToString()),
                new Newtonsoft.Json.Linq.JProperty("ui_button_badge", badgeNotification),
                new Newtonsoft.Json.Linq.JProperty("ui_time", elapsedTimeSeconds)
            );

            SendTrackingEvent("UI_SCENE", attributes.ToString());

            // Resets the pairing so the next click and the next state change form a new pair.
            _buttonClickTracked = false;
            _applicationChangeTracked = false;
            _lastApplicationStateTime = UnityEngine.Time.time;
            _lastBadgeNotifications.Clear();

            // The LOADING to HOME transition marks the start of play. It resets the application
            // start time and sends mobile.start, which also restarts the session clock.
            if (_lastApplicationStateId == (int)ApplicationStateEnum.LOADING && _currentApplicationStateId == (int)ApplicationStateEnum.HOME)
            {
                _applicationStartTime = UnityEngine.Time.time;
                SendMobileStartTrackingEvent();
            }
        }

        /// <summary>
        /// Runs when the popup starts hiding. accept is true when the last clicked state button was
        /// CALL_TO_ACTION, and location is the name of the previous state.
        /// </summary>
        private void SendNewSoldierPopupClosedTrackingEvent(AbstractPopupView popup)
        {
            popup.hideStarted.Unbind(SendNewSoldierPopupClosedTrackingEvent);

            var attributes = new Newtonsoft.Json.Linq.JObject
            (
                new Newtonsoft.Json.Linq.JProperty("soldier_id", _soldiersModel.soldierConfigs[_lastUnlockableSoldierId].referenceId),
                new Newtonsoft.Json.Linq.JProperty("new_soldier_location", ApplicationStateHelper.GetName(_lastApplicationStateId)),
                new Newtonsoft.Json.Linq.JProperty("new_soldier_accept", _lastButtonStateClicked == ButtonStateEnum.CALL_TO_ACTION)
            );

            SendTrackingEvent("NEW_SOLDIER_POPUP", attributes.ToString());
        }

        /// <summary>
        /// Three player signals share one snapshot event, and their arguments are not used.
        /// </summary>
        private void SoldierUnlockedHandler(uint soldierId)
        {
            SendPlayerStateTrackingEvent();
        }

        private void PlayerLevelChangedHandler(int newLevel)
        {
            SendPlayerStateTrackingEvent();
        }

        private void CampaignCompletionUpdatedHandler()
        {
            SendPlayerStateTrackingEvent();
        }

        /// <summary>
        /// Collection power is the sum over unlocked soldiers. For example, powers 120, 80 and 50
        /// give 250 with a count of 3.
        /// </summary>
        private void SendPlayerStateTrackingEvent()
        {
            int soldierPower = 0;
            int soldierCount = _playerModel.unlockedSoldiers.Count;

            for (int i = 0; i < soldierCount; i++)
            {
                soldierPower += _playerModel.unlockedSoldiers[i].power;
            }

            var attributes = new Newtonsoft.Json.Linq.JObject
            (
                new Newtonsoft.Json.Linq.JProperty("player_state_level", _playerModel.playerLevel),
                new Newtonsoft.Json.Linq.JProperty("player_state_collection_p", soldierPower),
                new Newtonsoft.Json.Linq.JProperty("player_state_collection_c", soldierCount),
                new Newtonsoft.Json.Linq.JProperty("player_state_campaign_n", _playerModel.normalMissionCompletedCpt),
                new Newtonsoft.Json.Linq.JProperty("player_state_campaign_h", _playerModel.hardMissionCompletedCpt),
                new Newtonsoft.Json.Linq.JProperty("player_state_campaign_n_medals", _playerModel.normalObjectiveCompletedCpt),
                new Newtonsoft.Json.Linq.JProperty("player_state_campaign_h_medals", _playerModel.hardObjectiveCompletedCpt)

);

            SendTrackingEvent("PLAYER_STATE_UPDATE", attributes.ToString());
        }

        /// <summary>
        /// Every item change sends ECO_ITEM with the delta and the new balance. Changes to the
        /// currency and energy types also send a full eco snapshot.
        /// </summary>
        private void ItemQuantitiesChangedHandler(uint itemId, int amount)
        {
            ItemTypeEnum itemType = _itemsModel.itemIdToItemConfig[itemId].type;

            var attributes1 = new Newtonsoft.Json.Linq.JObject
            (
                new Newtonsoft.Json.Linq.JProperty("eco_item", _itemsModel.itemIdToItemConfig[itemId].referenceId),
                new Newtonsoft.Json.Linq.JProperty("eco_item_family", itemType.ToString()),
                new Newtonsoft.Json.Linq.JProperty("eco_amount", amount),
                new Newtonsoft.Json.Linq.JProperty("eco_balance", _playerModel.itemStock.itemIdToQuantity[itemId])
            );

            SendTrackingEvent("ECO_ITEM", attributes1.ToString());

            if (itemType == ItemTypeEnum.SOFT_CURRENCY ||
                itemType == ItemTypeEnum.ENERGY ||
                itemType == ItemTypeEnum.SIMULATE_CURRENCY ||
                itemType == ItemTypeEnum.HARD_CURRENCY)
            {
                SendPlayerEcoStateTrackingEvent();
            }
        }

        /// <summary>
        /// Reads the quantities of four fixed item ids from the player model.
        /// </summary>
        private void SendPlayerEcoStateTrackingEvent()
        {
            var attributes = new Newtonsoft.Json.Linq.JObject
            (
                new Newtonsoft.Json.Linq.JProperty("player_eco_state_pve", _playerModel.itemIdToQuantity[ItemIdHelper.ENERGY_ID]),
                new Newtonsoft.Json.Linq.JProperty("player_eco_state_sim", _playerModel.itemIdToQuantity[ItemIdHelper.SIMULATE_CURRENCY_ID]),
                new Newtonsoft.Json.Linq.JProperty("player_eco_state_sc", _playerModel.itemIdToQuantity[ItemIdHelper.SOFT_CURRENCY_ID]),
                new Newtonsoft.Json.Linq.JProperty("player_eco_state_hc", _playerModel.itemIdToQuantity[ItemIdHelper.HARD_CURRENCY_ID])
            );

            SendTrackingEvent("PLAYER_ECO_STATE_UPDATE", attributes.ToString());
        }

        /// <summary>
        /// Five upgrade signals map to SoldierUpgradeTypeEnum values and share one snapshot
        /// builder.
        /// </summary>
        private void SoldierTrainedHandler(uint soldierId)
        {
            SendSoldierStateTrackingEvent(soldierId, SoldierUpgradeTypeEnum.LEVEL);
        }

        private void SoldierRankUpgradedHandler(uint soldierId)
        {
            SendSoldierStateTrackingEvent(soldierId, SoldierUpgradeTypeEnum.RANK);
        }

        private void SoldierGearEquippedHandler(uint soldierId)
        {
            SendSoldierStateTrackingEvent(soldierId, SoldierUpgradeTypeEnum.GEAR_SLOT);
        }

        private void SoldierModLevelUpgradedHandler(uint soldierId)
        {
            SendSoldierStateTrackingEvent(soldierId, SoldierUpgradeTypeEnum.GEAR_GRADE);
        }

        private void SoldierWeaponChangedHandler(uint soldierId)
        {
            SendSoldierStateTrackingEvent(soldierId, SoldierUpgradeTypeEnum.WEAPON);
        }

        /// <summary>
        /// Snapshot taken after an upgrade. The weapon is resolved through selectedWeaponIndex into
        /// the soldier config's weapons, then through the item configs.
        /// </summary>
        private void SendSoldierStateTrackingEvent(uint soldierId, SoldierUpgradeTypeEnum type)
        {
            SoldierConfig soldierConfig = _soldiersModel.soldierConfigs[soldierId];
            SoldierProgression soldierProgression = _playerModel.soldierIdToSoldierProgression[soldierId];
            ItemConfig weaponConfig = _itemsModel.itemIdToItemConfig[soldierConfig.weapons[soldierProgression.selectedWeaponIndex].weaponId];

            var attributes = new Newtonsoft.Json.Linq.JObject
            (
                new Newtonsoft.Json.Linq.JProperty("soldier_id", soldierConfig.referenceId),
                new Newtonsoft.Json.Linq.JProperty("soldier_update_type", type.ToString()),
                new Newtonsoft.Json.Linq.JProperty("soldier_state_level", soldierProgression.soldierLevel),
                new Newtonsoft.Json.Linq.JProperty("soldier_state_rank", soldierProgression.rank),
                new Newtonsoft.Json.Linq.JProperty("soldier_state_grade", soldierProgression.gearLevel),
                new Newtonsoft.Json.Linq.JProperty("soldier_state_slots", soldierProgression.slotEquipped),
                new Newtonsoft.Json.Linq.JProperty("soldier_state_weapon", weaponConfig.referenceId)
            );

            SendTrackingEvent("SOLDIER_STATE_UPDATE", attributes.ToString());
        }

        private void MissionPreparedHandler()
        {
            // In CAMPAIGN mode the campaign model supplies battle, mission and chapter reference
            // ids. Any other mode reads the event model and sends its numeric ids as strings.
            int battleId = _playerModel.selectedGameModeEnum == GameModeEnum.CAMPAIGN ? _campaignModel.currentMissionConfig.battleId : (int)_eventModel.currentMissionConfig.battleId;
            string missionId = _playerModel.selectedGameModeEnum == GameModeEnum.CAMPAIGN ? _campaignModel.currentMissionConfig.referenceId : _eventModel.currentMissionConfig.missionId.ToString();
            string pveType = _playerModel.selectedGameModeEnum == GameModeEnum.CAMPAIGN ? _campaignModel.currentChapterConfig.referenceId : _eventModel.currentConfig.eventId.ToString();

            List<uint> troopIds = _playerModel.GetTroopByGameMode(_playerModel.selectedGameModeEnum);
            uint[] orderIds = _playerModel.GetSelectedOrderIdsByGameMode(_playerModel.selectedGameModeEnum);
            bool leaderFound = false;

            // Cleared so that slot indices refer only to this mission's squad and orders.
            _lastPveOrderIdToIndex.Clear();
            _lastPveSoldierIdToIndex.Clear();
            // Match id example: battleId 12 with troop ids 3, 5 and 7 sums to 27; at Time.time
            // 42.5 it adds 4250 for 4277. The uint arithmetic wraps rather than throwing in the
            // default unchecked context.
            _lastPveMatchId = (uint)battleId;

            var attributes = new Newtonsoft.Json.Linq.JObject
            (
                new Newtonsoft.Json.Linq.JProperty("battle_pve_type", pveType),
                new Newtonsoft.Json.Linq.JProperty("battle_pve_mission", missionId),
                new Newtonsoft.Json.Linq.JProperty("battle_pve_battle", battleId.ToString()),
                new Newtonsoft.Json.Linq.JProperty("battle_pve_find_item", _itemLocatorModel.lastItemIdSearched != 0),
                new Newtonsoft.Json.Linq.JProperty("battle_time_limit", (int)(_playerModel.selectedGameModeEnum == GameModeEnum.CAMPAIGN ? _campaignModel.currentMissionConfig.timeOut : _eventModel.currentMissionConfig.timeOut))
            );

            for (int i = 0; i < troopIds.Count; i++)
            {
                _lastPveMatchId += troopIds[i];
                // Dictionary.Add throws if the troop lists the same soldier id twice. Slot numbers
                // in attribute names are one-based.
                _lastPveSoldierIdToIndex.Add(troopIds[i], i);

                attributes.Add("battle_player_soldier_" + (i + 1) + "_id", _soldiersModel.soldierConfigs[troopIds[i]].referenceId);
                attributes.Add("battle_player_soldier_" + (i + 1) + "_power", _playerModel.soldierIdToSoldierProgression[troopIds[i]].power);

                // Choose the first leader in the troop
                if (!leaderFound && _soldiersModel.GetSoldierConfigById(troopIds[i]).isLeader)
                {
                    // Only the first leader in troop order is reported.
                    attributes.Add("battle_player_soldier_leader", _soldiersModel.soldierConfigs[troopIds[i]].referenceId);
                    leaderFound = true;
                }
            }

            for (int i = 0; i < orderIds.Length; i++)
            {
                // Orders get the same zero-based slot map, with one-based attribute names.
                _lastPveOrderIdToIndex.Add(orderIds[i], i);
                attributes.Add("battle_player_order_" + (i + 1) + "_base", orderIds[i].ToString());
            }

            // Team ID as identifier + make it unique
            _lastPveMatchId += (uint)(Time.time * 100);
            attributes.Add("battle_pve_match", _lastPveMatchId.ToString());

            SendTrackingEvent("BATTLE_PVE_START", attributes.ToString());
        }

        /// <summary>
        /// Depends on MissionPreparedHandler having filled the slot maps: every soldier looked up
        /// here must be present there, or the dictionary indexer throws.
        /// </summary>
        private void MissionSynchronisedHandler()
        {
            bool mvpFound = false;
            // The wave reached is index plus one, clamped to [0, waveCount]. waveIndex 2 of 5
            // gives 3; waveIndex 5 of 5 gives 5.
            int waveResult = Mathf.Clamp(_battleModel.waveIndex + 1, 0, _battleModel.waveCount);
            // A win takes precedence over giving up; any other outcome is a loss.
            string missionResult = _battleModel.battleWon ? "win" : (_battleModel.giveUp ? "quit" : "lose");
            uint mvpSoldierId = 0;
            int mvpSquadIndex = 0;

            var attributes = new Newtonsoft.Json.Linq.JObject
            (
                new Newtonsoft.Json.Linq.JProperty("battle_pve_match", _lastPveMatchId.ToString()),
                new Newtonsoft.Json.Linq.JProperty("battle_end", missionResult),
                new Newtonsoft.Json.Linq.JProperty("battle_result_wave", waveResult),
                new Newtonsoft.Json.Linq.JProperty("battle_time", (int)_battleModel.timer.totalTime)
            );

            // On a win, each ally recap records whether that slot survived. The MVP is the first
            // ally flagged isMvp.
            if (_battleModel.battleWon)
            {
                for (int i = 0; i < _battleModel.alliesCharacterRecaps.Count; i++)
                {
                    mvpSoldierId = _battleModel.alliesCharacterRecaps[i].soldierConfig.id;
                    mvpSquadIndex = _lastPveSoldierIdToIndex[mvpSoldierId];

                    attributes.Add("battle_player_soldier_" + (mvpSquadIndex + 1) + "_state", !_battleModel.alliesCharacterRecaps[i].isDead);

                    if (!mvpFound && _battleModel.alliesCharacterRecaps[i].isMvp)
                    {
                        attributes.Add("battle_mvp", _soldiersModel.soldierConfigs[mvpSoldierId].referenceId);
                        mvpFound = true;
                    }
                }
            }
            else if (_battleModel.giveUp)
            {
                // On giving up, every picked soldier is reported as not alive.
                for (int i = 0; i < _battleModel.pickedSoldierProgressions.Count; i++)
                {
                    int index = _lastPveSoldierIdToIndex[_battleModel.pickedSoldierProgressions[i].soldierId];
                    attributes.Add("battle_player_soldier_" + (index + 1) + "_state", false);
                }
            }
            else if (!mvpFound)
            {
                // On a loss, the MVP comes from the first enemy recap flagged isMvp.
                for (int i = 0; i < _battleModel.enemiesCharacterRecaps.Count; i++)
                {
                    if (_battleModel.enemiesCharacterRecaps[i].isMvp)
                    {
                        mvpSoldierId = _battleModel.enemiesCharacterRecaps[i].soldierConfig.id;
                        attributes.Add("battle_mvp", _soldiersModel.soldierConfigs[mvpSoldierId].referenceId);
                        mvpFound = true;
                        break;
                    }
                }
            }

            // The initial counts of the first two orders; initCounts must have at least two
            // entries.
            attributes.Add("battle_player_order_1_count", _ordersModel.initCounts[0]);
            attributes.Add("battle_player_order_2_count", _ordersModel.initCounts[1]);

            if (_battleModel.battleWon)
            {
                // The mission objective value is attached only on wins.
                attributes.Add("battle_result", _battleModel.missionObjective);
            }

            SendTrackingEvent("BATTLE_PVE_END", attributes.ToString());
        }

        private void SimulateMissionEndedHandler()
        {
            // Looks the mission up by simulatedMissionId rather than the current mission. In
            // campaign mode the chapter is found through the mission-to-chapter map.
            string missionId = _playerModel.selectedGameModeEnum == GameModeEnum.CAMPAIGN ? _campaignModel.missionIdToMissionConfig[_playerModel.simulatedMissionId].referenceId : _eventModel.idToMissionConfig[_playerModel.simulatedMissionId].missionId.ToString();
            string pveType = _playerModel.selectedGameModeEnum == GameModeEnum.CAMPAIGN
                                ? _campaignModel.chapterIdToChapterConfig[_campaignModel.missionIdToChapterId[_playerModel.simulatedMissionId]].referenceId
                                : _eventModel.currentConfig.eventId.ToString();

            var attributes = new Newtonsoft.Json.Linq.JObject
            (
                new Newtonsoft.Json.Linq.JProperty("battle_pve_type", pveType),
                new Newtonsoft.Json.Linq.JProperty("battle_pve_mission", missionId),
                new Newtonsoft.Json.Linq.JProperty("battle_pve_find_item", _itemLocatorModel.lastItemIdSearched != 0),
                new Newtonsoft.Json.Linq.JProperty("sim_attempts", _playerModel.simulatedMissionCount)
            );

            SendTrackingEvent("BATTLE_SIM", attributes.ToString());
        }

        private void SelectedOrdersChangedHandler(GameModeEnum gameMode, uint[] selectedOrderIds)
        {
            // Needs at least two selected ids. The mission id comes from the current mission of
            // the selected game mode.
            string missionId = _playerModel.selectedGameModeEnum == GameModeEnum.CAMPAIGN ? _campaignModel.currentMissionConfig.referenceId : _eventModel.currentMissionConfig.missionId.ToString();

            var attributes = new Newtonsoft.Json.Linq.JObject
            (
                new Newtonsoft.Json.Linq.JProperty("order_id_1", selectedOrderIds[0].ToString()),
                new Newtonsoft.Json.Linq.JProperty("order_id_2", selectedOrderIds[1].ToString()),
                new Newtonsoft.Json.Linq.JProperty("mission_id", missionId)
           );

            SendTrackingEvent("ORDER_UPDATE", attributes.ToString());
        }

        private void ObjectiveCompletedHandler()
        {
            // The completion signal carries no id, so all objective responses are scanned. Each
            // uncollected one not yet reported is sent once and remembered.
            foreach (var objectiveResponse in _objectiveModel.idToObjectiveResponse.Values)
            {
                if (!objectiveResponse.isCollected && !_lastCompletedObjectiveIds.Contains(objectiveResponse.id))
                {
                    _lastCompletedObjectiveIds.Add(objectiveResponse.id);
                    SendDailyObjectiveTrackingEvent(objectiveResponse.id, false);
                }
            }
        }

        private void ObjectiveClaimedHandler(uint objectiveId)
        {
            SendDailyObjectiveTrackingEvent(objectiveId, true);
        }

        private void SendDailyObjectiveTrackingEvent(uint objectiveId, bool claimed)
        {
            // The cycle is the UTC date as yyyyMMdd, and the time uses the "hhmm" custom format,
            // whose hours are on the 12-hour clock. The session is the daily launch count.
            AbstractObjectiveConfig objectiveConfig = _objectiveModel.idToObjectiveConfig[objectiveId];

            var attributes = new Newtonsoft.Json.Linq.JObject
            (
                new Newtonsoft.Json.Linq.JProperty("daily_activity_id", objectiveConfig.referenceId),
                new Newtonsoft.Json.Linq.JProperty("daily_cycle", DateTime.UtcNow.ToString("yyyyMMdd")),
                new Newtonsoft.Json.Linq.JProperty("daily_time", DateTime.UtcNow.ToString("hhmm")),
                new Newtonsoft.Json.Linq.JProperty("daily_session", _sessionDailyCount)
            );

            SendTrackingEvent("DAILY_ACTIVITIES", attributes.ToString());
        }
        private void TutorialInfoUpdatedHandler(TutorialInfoConfig tutorialInfo)
        {
            // Null infos are skipped; the end of a tutorial arrives through TutorialEndedHandler
            // instead.
            if (tutorialInfo != null)
            {
                SendTutorialTrackingEvent(tutorialInfo);
            }
        }

        private void TutorialEndedHandler(TutorialConfig tutorial)
        {
            SendTutorialTrackingEvent(null);
        }

        private void SendTutorialTrackingEvent(TutorialInfoConfig tutorialInfo)
        {
            // Built from the player model's current tutorial and step. rank joins the chain
            // reference id and the step, e.g. "T2-3".
            var attributes = new Newtonsoft.Json.Linq.JObject
            (
                new Newtonsoft.Json.Linq.JProperty("playingMode", "Tutorial"),
                new Newtonsoft.Json.Linq.JProperty("rank", _playerModel.currentTutorial.chainReferenceId + "-" + _playerModel.currentTutorialStep),
                new Newtonsoft.Json.Linq.JProperty("chain_id", _playerModel.currentTutorial.chainId.ToString())
            );

            // A step at or past the info count means the chain has finished. isSuccess is added,
            // and the AppsFlyer completion event is sent when the tutorial is flagged
            // completionTracked.
            if (_playerModel.currentTutorialStep >= _playerModel.currentTutorial.infos.Count)
            {
                attributes.Add("isSuccess", true);

                if (_playerModel.currentTutorial.completionTracked)
                {
                    SendTutorialCompletionTrackingEvent();
                }
            }

            // Duration since the previous tutorial event, skipped at step 0 because there is no
            // earlier step. The timestamp is refreshed on every call.
            if (_playerModel.currentTutorialStep > 0)
            {
                attributes.Add("duration", Mathf.RoundToInt(Time.time - _lastTutorialStepTime));
            }

            _lastTutorialStepTime = Time.time;

            SendTrackingEvent("player.mode", attributes.ToString());
        }

        private void SendTutorialCompletionTrackingEvent()
        {

            // The tutorial chain id is sent as the AppsFlyer content id.
            var attributes = new Dictionary<string, string>()
            {
                { "af_success", "true"},
                { "af_content_id", _playerModel.currentTutorial.chainId.ToString() },
                { "af_content", string.Empty }
            };



            SendAppsFlyerTrackingEvent("af_tutorial_completion", attributes);
        }

        private void RatingQuestionAnsweredHandler(uint id, int result)
        {
            // Forwards the rating question id and the answer value unchanged.
            var attributes = new Newtonsoft.Json.Linq.JObject
            (
                new Newtonsoft.Json.Linq.JProperty("ingame_question_id", id),
                new Newtonsoft.Json.Linq.JProperty("ingame_question_result", result)
            );

            SendTrackingEvent("INGAME_QUESTION", attributes.ToString());
        }

        private void SendConsentPopupDisplayedTrackingEvent()
        {
            var attributes = new Newtonsoft.Json.Linq.JObject
            (
                new Newtonsoft.Json.Linq.JProperty("source", ApplicationStateHelper.GetName(_currentApplicationStateId))
            );

            SendTrackingEvent("game.consentpopup_display", attributes.ToString());
        }

        private void SendConsentPopupClosedTrackingEvent(AbstractPopupView popup)
        {
            // Runs after the popup has fully hidden and unbinds itself. "TCSF_GDPR" is read as 0
            // when absent, and the same value is reported for both opt-ins.
            popup.hideEnded.Unbind(SendConsentPopupClosedTrackingEvent);

            int duration = Mathf.RoundToInt(Time.time - _lastConsentPopupTime);
            int optIn = PlayerPrefs.GetInt("TCSF_GDPR");

            var attributes = new Newtonsoft.Json.Linq.JObject
            (
                new Newtonsoft.Json.Linq.JProperty("age", null),
                new Newtonsoft.Json.Linq.JProperty("duration", duration),
                new Newtonsoft.Json.Linq.JProperty("analytics_optin", optIn),
                new Newtonsoft.Json.Linq.JProperty("marketing_optin", optIn),
                new Newtonsoft.Json.Linq.JProperty("popup_modular_version", "1_1_1")
            );

            SendTrackingEvent("game.consentpopup", attributes.ToString());
        }

        private void SendMobileStartTrackingEvent()
        {
            // Restarts the session clock behind elapsedSecondsSinceSessionStart and
            // sessionPlaytime.
            _sessionStartTime = Time.time;

            var attributes = new Newtonsoft.Json.Linq.JObject
            (
                new Newtonsoft.Json.Linq.JProperty("abtesting", _applicationModel.isRatingPopulation.ToString()),
                new Newtonsoft.Json.Linq.JProperty("playerProgress", GetPlayerProgress()),
                new Newtonsoft.Json.Linq.JProperty("playerUniqueName", _playerModel.playerUniqueName),
                new Newtonsoft.Json.Linq.JProperty("environmentUrl", Valmetec.Network.NetworkService.environmentUrl),
                new Newtonsoft.Json.Linq.JProperty("gameAccountID", PlayerPrefs.GetString("GUID", string.Empty))
            );

            SendTrackingEvent("mobile.start", attributes.ToString());
        }

        private void SendMobileStopTrackingEvent(string stopCause)
        {
            // Adds this session's seconds to the running total before sending, and the total is
            // saved afterwards. The event's totalPlaytime is seconds since application start, not
            // this saved total.
            _totalRecordedPlaytime += elapsedSecondsSinceSessionStart;

            var attributes = new Newtonsoft.Json.Linq.JObject
            (
                new Newtonsoft.Json.Linq.JProperty("stopCause", stopCause),
                new Newtonsoft.Json.Linq.JProperty("playerProgress", GetPlayerProgress()),
                new Newtonsoft.Json.Linq.JProperty("totalPlaytime", elapsedSecondsSinceApplicationStart),
                new Newtonsoft.Json.Linq.JProperty("sessionPlaytime", elapsedSecondsSinceSessionStart)
            );

            SendTrackingEvent("mobile.stop", attributes.ToString());

            PlayerPrefs.SetInt("TCSF_Playtime", _totalRecordedPlaytime);
        }

        public override void Paused()
        {
            if (_isReady && _isConnected)
            {
                // Records when the pause began, so Resumed can exclude the paused span.
                _pauseStartTime = UnityEngine.Time.time;
                // Discutable : this stops the session in some cases in which it might be better to continue playing
                // Choosing to send a stop tracking here is valid only because we have a different
                // criteria for completed session than terminated ones
                SendMobileStopTrackingEvent("no_activity");
            }
        }

        public override void Resumed()
        {
            if (_isReady && _isConnected)
            {
                // Example: started at 10, paused at 100, resumed at 160 moves the start to 70. At
                // 200 the total reads 130, which is 90 before the pause plus 40 after it.
                _applicationStartTime += Time.time - _pauseStartTime;
                // Same here : we treat resume as a brand new session as it will be if an interruption occured
                SendMobileStartTrackingEvent();
            }
        }

        public override void Destroy()
        {
            // Sends the stop event whether or not tracking is ready or connected, then releases
            // the model bindings.
            SendMobileStopTrackingEvent("app_closed");
            UnbindModels();
        }
    }
}
