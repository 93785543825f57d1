/*
 * Shows the first event from the model's sorted order on a hub tile: its title, preview sprite,
 * countdown and completion percentage. Initialize clears the widgets and fetches the services and
 * event model. InitializationComplete binds to event-info updates and runs the handler once. That
 * handler picks the event, loads its sprite, starts a countdown timer and binds to either
 * mission-objective or item-quantity changes, depending on the event's meta. Each of those
 * callbacks looks up the first event again and recomputes a completion ratio. OnDestroy stops and
 * disposes the timers and unbinds every callback.
 */
using System.Text;
using ZalroZa;
using RenleTia;
using Valmetec.Event;
using Valmetec.Service;
using Valmetec.Type;
using Valmetec.View;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Type;
using ValmetecHistory.Event;
using UnityEngine;
using UnityEngine.UI;
using CyneTor.Type.Enum;

namespace CyneTor.View {
  public class EventHUBEntityView : AbstractHUBEntityView {
    [Space]
    [SerializeField]
    Text _eventTitle;

    [SerializeField]
    Image _eventPreview;

    [SerializeField]
    Text _timeRemaining;

    [SerializeField]
    Text _completion;

    [SerializeField]
    Image _completionFill;

    LoadAssetService    _loadAssetService;
    ProgressionService  _progressionService;
    EventModel          _eventModel;

    /// <summary>
    /// _timer ticks every 60 seconds while more than 120 remain, and _lastTimer ticks every second
    /// for the last 120. Both call OnTimerLooped. UpdateEventCountdown stops one timer before
    /// starting or resetting the other.
    /// </summary>
    Timer               _timer;
    Timer               _lastTimer;

    protected override UnlockableTypeEnum   unlockableType      => UnlockableTypeEnum.EVENT_HUB;
    protected override Color                disabledTitleColor  => new Color(0.5882353f, 0.5882353f, 0.5882353f);
    protected override Color                disabledArrowColor  => new Color(0.5882353f, 0.5882353f, 0.5882353f);

    public override void Initialize() {
      base.Initialize();

      ResetEvent();

      _loadAssetService   = GetService<LoadAssetService>();
      _progressionService = GetService<ProgressionService>();
      _eventModel         = WaitModel<EventModel>();
    }

    public override void InitializationComplete() {
      base.InitializationComplete();

      _eventModel.eventInfoUpdated.Bind(OnEventInfoUpdated);
      // Calling the handler right after binding fills the tile with current data without waiting
      // for the first update.
      OnEventInfoUpdated(true);
    }

    public override void OnDestroy() {
      base.OnDestroy();

      // Timers are created lazily in UpdateEventCountdown, so either one is still null if no event
      // has had time left.
      if(_timer != null) {
        _timer.Stop();
        _timer.Dispose();
      }

      if(_lastTimer != null) {
        _lastTimer.Stop();
        _lastTimer.Dispose();
      }

      UnBindCallbacks();

      // The null and HasCallback checks let destruction before InitializationComplete skip the
      // unbind.
      if(_eventModel != null && _eventModel.eventInfoUpdated.HasCallback(OnEventInfoUpdated)) {
        _eventModel.eventInfoUpdated.Unbind(OnEventInfoUpdated);
      }
    }

    void ResetEvent() {
      _eventTitle.text        = string.Empty;
      _timeRemaining.text     = string.Empty;
      _completion.text        = string.Empty;

      _eventPreview.enabled   = false;
      _completionFill.enabled = false;
    }

    void UnBindCallbacks() {
      // With no player model set, nothing can have been bound.
      if(_playerModel == null) {
        return;
      }

      if(_playerModel.missionObjectivesChanged.HasCallback(OnMissionObjectivesChanged)) {
        _playerModel.missionObjectivesChanged.Unbind(OnMissionObjectivesChanged);
      }

      if(_playerModel.itemQuantitiesChanged.HasCallback(OnItemQuantityChanged)) {
        _playerModel.itemQuantitiesChanged.Unbind(OnItemQuantityChanged);
      }
    }

    void OnEventInfoUpdated(bool a) {
      EventConfig eventConfig = GetFirstEvent();
      if(eventConfig != null) {
        _eventTitle.text        = eventConfig.inGameTitle.ToUpper();

        string path             = "UI/EventMissionBackgrounds/HUBPreview/EventMissionBackgrounds_HUBPreview_" + eventConfig.mainVisual;
        _eventPreview.sprite    = _loadAssetService.LoadSpriteAsset(path);
        _eventPreview.enabled   = true;

        UpdateEventCountdown(eventConfig);

        // Both bindings are cleared before one is bound again. An event switching from missions to
        // points then keeps no stale handler, and repeated updates never bind a handler twice.
        UnBindCallbacks();

        // Meta values other than these three bind nothing and leave the completion widgets as they
        // were.
        switch(eventConfig.meta) {
          case EventMetaEnum.MISSIONS: {
            _playerModel.missionObjectivesChanged.Bind(OnMissionObjectivesChanged);
            // Mask 1 sets the mission bit that OnMissionObjectivesChanged tests, which draws
            // completion immediately. The handler ignores the first argument.
            OnMissionObjectivesChanged(0, 1);
            break;
          }

          case EventMetaEnum.POINTS:
          case EventMetaEnum.POINTS_LEADERBOARD: {
            _playerModel.itemQuantitiesChanged.Bind(OnItemQuantityChanged);
            // This draws completion immediately from the current stock of the event's point item.
            OnItemQuantityChanged(eventConfig.pointItemId, _playerModel.itemStock.GetQuantity(eventConfig.pointItemId));
            break;
          }
        }
      }
      else {
        ResetEvent();
      }
    }

    EventConfig GetFirstEvent() {
      if(_eventModel.idToEventConfig.Count > 0) {
        // The order is recomputed from the player level and current time stamp on every call,
        // including each timer tick and callback.
        _eventModel.SortEvents(_playerModel.playerLevel, EventHelper.GetTimeStamp());
        return _eventModel.idToEventConfig[_eventModel.orderedEventIds[0]];
      }

      return null;
    }

    void UpdateEventCountdown(EventConfig config) {
      if(config != null) {
        // The result is passed to SecondToTime, so closingTime and the time stamp are taken to be
        // in seconds.
        int remainingTime = config.closingTime - EventHelper.GetTimeStamp();

        if(remainingTime > 0) {
          // For example, 3000 left selects the 60-second timer and 90 left selects the 1-second
          // timer. An existing timer is reset rather than recreated, so OnTimerLooped stays bound
          // once per timer.
          if(remainingTime > 120) {
            if(_lastTimer != null && _lastTimer.isRunning) {
              _lastTimer.Stop();
            }

            if(_timer == null) {
              _timer = new Timer(60f, true);
              _timer.looped.Bind(OnTimerLooped);
              _timer.Start();
            }
            else {
              _timer.Reset(true);
            }
          }
          else {
            if(_timer != null && _timer.isRunning) {
              _timer.Stop();
            }

            if(_lastTimer == null) {
              _lastTimer = new Timer(1f, true);
              _lastTimer.looped.Bind(OnTimerLooped);
              _lastTimer.Start();
            }
            else {
              _lastTimer.Reset(true);
            }
          }

          _timeRemaining.text     = StringFormatHelper.SecondToTime(remainingTime);
          // Red below one hour (for example 3599), yellow from 3600 upward.
          _timeRemaining.color    = remainingTime < 3600 ? Color.red : Color.yellow;
          _timeRemaining.enabled  = true;
        }
        else {
          // Once the event has closed, both timers stop and the text is hidden. The timers are
          // kept and reset if a later event has time left.
          if(_timer != null && _timer.isRunning) {
            _timer.Stop();
          }

          if(_lastTimer != null && _lastTimer.isRunning) {
            _lastTimer.Stop();
          }

          _timeRemaining.enabled = false;
        }
      }
    }

    void UpdateCompletion(float completion) {
      StringBuilder sb = new StringBuilder();
      // For example, 0.456 becomes 45, followed by the percent keyword. A ratio above 1 shows more
      // than 100.
      sb.Append(Mathf.FloorToInt(completion * 100));
      sb.Append(KeywordHelper.PERCENT);

      _completion.text        = sb.ToString();
      _completionFill.fillAmount = completion;

      _completionFill.enabled    = true;
    }

    void OnTimerLooped(Timer a) {
      UpdateEventCountdown(GetFirstEvent());
    }

    void OnItemQuantityChanged(uint pointItemId, float pointQuantity) {
      EventConfig config = GetFirstEvent();
      // Changes to any item other than the event's point item are ignored.
      if(config != null && config.pointItemId == pointItemId) {
        // The last step reward's point value is the full target. For example, 300 points against a
        // last step of 1200 gives 0.25.
        var rewardConfig = config.eventStepRewardConfigs[config.eventStepRewardConfigs.Count - 1];
        UpdateCompletion(pointQuantity / rewardConfig.pointValue);
      }
    }

    void OnMissionObjectivesChanged(uint a, int objectiveMask) {
      if((objectiveMask & 1) != 0) { // bitwise : ObjectiveEnum.MISSION == 1
        EventConfig config = GetFirstEvent();
        if(config != null) {
          int missionCount = 0;
          // The mission count is filled through ref. For example, 3 of 12 missions gives 0.25. The
          // float cast keeps the division from truncating to 0.
          _progressionService.ComputeMissionCounts(config.missionIds, ref missionCount);
          UpdateCompletion(missionCount / (float)config.missionIds.Count);
        }
      }
    }

    protected override void OnButtonClicked(int a) {
      // A click switches the application to the event state.
      Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int) ApplicationStateEnum.EVENT));
    }
  }
}
