/*
 * Drives the main hub screen. The header shows the player name, level, experience gauge and a
 * fixed no-guild label, and there are buttons for soldiers, objectives, an external community page
 * and a survey. Initialize collects services and models. InitializationComplete wires the button
 * callbacks and binds to application-state changes, then calls the handler once for the current
 * state. On entering HUB, the root is shown, the screen is blurred, navigation targets are reset
 * and every header field, button and badge is refreshed. Any other state hides the root.
 */
using Jalratix;
using RenleTia;
using Valmetec.Event;
using Valmetec.Service;
using Valmetec.View;
using CyneTor.Event;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Tool;
using CyneTor.Type;
using ValmetecHistory.Event;
using ValmetecHistory.Model;
using ValmetecLang.Model;
using ValmetecLang.Service;
using UnityEngine;
using UnityEngine.UI;
using CyneTor.Type.Enum;

namespace CyneTor.View {
  public class HUBView : AbstractView {
    [SerializeField]
    GameObject                _root;

    [SerializeField]
    SF_StandardIconButton     _soldierButton;

    [SerializeField]
    SF_StandardButton         _objectiveButton;

    [SerializeField]
    Image                     _levelGauge;

    [SerializeField]
    CustomText _playerLevel;

    [SerializeField]
    CustomText _playerExperience;

    [SerializeField]
    CustomText _playerName;

    [SerializeField]
    CustomText _guildName;

    [SerializeField]
    SF_StandardIconButton _discordButton;

    [SerializeField]
    SF_StandardIconButton _surveyButton;

    BlurService               _blurService;
    ApplicationStateHistoryModel   _applicationStateHistoryModel;
    PlayerModel               _playerModel;
    BadgeNotificationService  _badgeNotificationService;
    CheckSoldierUpgradeService _checkSoldierUpgradeService;
    LangService _langService;
    RatingService             _ratingService;
    /// <summary>
    /// Set just before the new-soldier popup is pushed and read back when that popup starts.
    /// </summary>
    uint                                  _availableSoldierId;

    public override void Initialize() {
      _blurService       = GetService<BlurService>();
      _applicationStateHistoryModel   = GetModel<ApplicationStateHistoryModel>();
      _playerModel      = WaitModel<PlayerModel>();
      _badgeNotificationService = GetService<BadgeNotificationService>();
      _checkSoldierUpgradeService = GetService<CheckSoldierUpgradeService>();
      _langService      = GetService<LangService>();
      _ratingService    = GetService<RatingService>();

      // The result is discarded; only the call matters here.
      WaitModel<LangModel>();
    }

    public override void InitializationComplete() {
      _soldierButton.InitButton();
      _soldierButton.SetState(0, OnSoldierButtonClick);

      _objectiveButton.InitButton();
      _objectiveButton.SetState((int) SF_StandardButton.StateEnum.Enabled, OnObjectiveButtonClick);

      _discordButton.InitButton();
      _discordButton.SetState(0, OnDiscordButtonClick);

      _surveyButton.InitButton();
      _surveyButton.SetState(0, OnSurveyButtonClick);

      _applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);
      // Running the handler for the current state sets up the hub even when it was already active
      // before binding.
      ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);
    }

    void ApplicationStateChangedHandler(int state) {
      if(state == (int) ApplicationStateEnum.HUB) {
        _root.SetActive(true);
        _blurService.BlurScreenshot();
        ResetNavigationData();
        RefreshAll();
      }
      else {
        _root.SetActive(false);
      }
    }

    void ResetNavigationData() {
      // Clears the campaign and event target missions and the find-item target so the hub starts
      // without targets set by an earlier state.
      Dispatcher.Dispatch(new CampaignEvent(CampaignEvent.RESET_TARGET_MISSION));
      Dispatcher.Dispatch(new EventEvent(EventEvent.RESET_TARGET_MISSION));
      Dispatcher.Dispatch(new ValmetecEvent(ItemEvent.RESET_FIND_ITEM));
    }

    void RefreshAll() {
      RefreshHeader();

      // The soldier button is reset to state 0 only while new unlockable soldiers exist; otherwise
      // its state is left unchanged.
      if(_playerModel.newUnlockableSoldierIds.Count != 0) {
        _soldierButton.ChangeState(0);
      }

      _objectiveButton.ChangeState((int) SF_StandardButton.StateEnum.Enabled);

      // The soldier badge shows when any soldier is upgradable. The objective badge below shows
      // when the completed objective quantity is above zero.
      _badgeNotificationService.DisplayBadgeNotification(_soldierButton, _checkSoldierUpgradeService.AreSoldiersUpgradable());

      bool hasCompletedObjectives = _playerModel.completedObjectiveQuantity > 0;
      _badgeNotificationService.DisplayBadgeNotification(_objectiveButton, hasCompletedObjectives);

      // Survey button visibility follows the rating service on every refresh.
      _surveyButton.gameObject.SetActive(_ratingService.canDisplaySurveyFromButton);
    }

    void RefreshHeader() {
      if(_playerModel.newUnlockableSoldierIds.Count != 0) {
        // The popup is pushed on every entry into HUB while the new-soldier list is non-empty.
        _availableSoldierId = _checkSoldierUpgradeService.GetFirstUnlockableSoldierId();
        PopupManager.instance.PushSequence(5,
                                            2,
                                            1,
                                            13,
                                            OnNewSoldierAvailablePopupStarted);
      }

      _playerName.text               = _playerModel.playerUniqueName;
      _guildName.text                = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "NO_GUILD").ToUpper();
      _guildName.color               = CustomColorHelper.DISABLE_GREY;

      _playerLevel.text              = _playerModel.playerLevel.ToString();
      // Thresholds are indexed by the current level. For example, 250 XP at a level whose
      // threshold is 1000 shows a fraction of 250 and 1000 and a gauge of 0.25.
      _playerExperience.text         = StringFormatHelper.GetFractionFormat(_playerModel.playerXp.ToString(),
                                                                            _playerModel.levelUpThresholds[_playerModel.playerLevel].ToString());

      // The float cast avoids integer division, which would give 0 until the threshold is reached.
      _levelGauge.fillAmount = (float)_playerModel.playerXp / _playerModel.levelUpThresholds[_playerModel.playerLevel];
    }

    void OnSoldierButtonClick(int a) {
      Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int) ApplicationStateEnum.SOLDIER_UPGRADE));
    }

    void OnObjectiveButtonClick(int a) {
      Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int) ApplicationStateEnum.OBJECTIVE_LIST));
    }

    void OnDiscordButtonClick(int a) {
      Application.OpenURL("https://discord.example/invite");
    }

    void OnSurveyButtonClick(int a) {
      _ratingService.OpenSurvey();
    }

    void OnNewSoldierAvailablePopupStarted(AbstractPopupView popup) {
      // The cast assumes the pushed sequence produces a NewSoldierAvailablePopup.
      NewSoldierAvailablePopup newSoldierPopup = (NewSoldierAvailablePopup) popup;
      newSoldierPopup.SetPopup(_availableSoldierId);
    }
  }
}
