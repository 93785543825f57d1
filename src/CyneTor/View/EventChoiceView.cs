/*
 * Runs the event selection screen. While the application is in the EVENT_CHOICE state it shows its
 * root, requests event info and fills one carousel tile per ordered event once the info arrives.
 * Filter switches and closing times then decide which tiles stay visible, and meta clock ticks
 * update their countdowns. Leaving the state hides the root, clears the info button listeners and
 * unbinds the clock. A tile's enter button selects its event and dispatches a state change; its
 * info button blurs the screen, selects the event and pushes a popup sequence.
 */
using UnityEngine;
using Valmetec.View;
using CyneTor.Event;
using Valmetec.Model;
using ValmetecHistory.Model;
using ZalroZa;
using System.Text;
using CyneTor.Service;
using ValmetecHistory.Event;
using ValmetecLang.Service;
using CyneTor.Type;
using CyneTor.Widget;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Extension;
using System.Collections.Generic;
using ValmetecLang.Model;
using CyneTor.Model;
using CyneTor.Type.Enum;

namespace CyneTor.View
{
	public class EventChoiceView : AbstractView
	{
		[SerializeField] private GameObject _root;
		[SerializeField] private SwitchPanelWidget _filterSwitchWidget;
		[SerializeField] private EventChoiceCarouselWidget _carousel;

		private EventModel _eventModel;
		private PlayerModel _playerModel;
		private ApplicationStateHistoryModel _applicationStateHistoryModel;
		private LoadAssetService _loadAssetService;
		private LangService _langService;
		private BlurService _blurService;
		private MetaClockService _metaClockService;

		/// <summary>
		/// Used as a bit mask against each event's type in RefreshListWithFilters.
		/// </summary>
		private EventTypeFilter _currentMetaFilter = EventTypeFilter.ALL;

		public EventChoiceView()
		{

		}

		public override void Initialize()
		{
			_eventModel = GetModel<EventModel>();
			_playerModel = WaitModel<PlayerModel>();
			_applicationStateHistoryModel = GetModel<ApplicationStateHistoryModel>();
			_loadAssetService = GetService<LoadAssetService>();
			_langService = GetService<LangService>();
			_blurService = GetService<BlurService>();
			_metaClockService = GetService<MetaClockService>();

			WaitModel<LangModel>();
		}

		public override void InitializationComplete()
		{
			_applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);
			// Runs the handler once with the current state, so a view that starts inside
			// EVENT_CHOICE shows itself without waiting for a change.
			ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);

			_filterSwitchWidget.InitSwitchs();
			// Switches 0, 1 and 2 set the filter to ALL, DAILY and SPECIAL.
			_filterSwitchWidget.SetSwitch(0, OnFilterAll);
			_filterSwitchWidget.SetSwitch(1, OnFilterDailyMission);
			_filterSwitchWidget.SetSwitch(2, OnFilterSpecialMission);
		}

		private void OnFilterAll(int i)
		{
			_currentMetaFilter = EventTypeFilter.ALL;
			RefreshListWithFilters();
		}

		private void OnFilterDailyMission(int i)
		{
			_currentMetaFilter = EventTypeFilter.DAILY;
			RefreshListWithFilters();
		}

		private void OnFilterSpecialMission(int i)
		{
			_currentMetaFilter = EventTypeFilter.SPECIAL;
			RefreshListWithFilters();
		}

		private void OnSelectEvent(uint eventId)
		{
			Dispatcher.Dispatch(new EventSelectEvent(EventEvent.SELECT_EVENT, eventId));
			// The event is selected before the state change is dispatched.
			Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, 11));
		}

		private void OnEventInfo(uint eventId)
		{
			_blurService.BlurScreenshot();
			Dispatcher.Dispatch(new EventSelectEvent(EventEvent.SELECT_EVENT, eventId));
			Jalratix.PopupManager.instance.PushSequence(9, 3, 1, 14, null);
		}

		private void ApplicationStateChangedHandler(int state)
		{
			if (state == (int)ApplicationStateEnum.EVENT_CHOICE)
			{
				_root.SetActive(true);
				// Bound on every entry and unbound on the first reply, so the tiles are rebuilt
				// once per entry.
				_eventModel.eventInfoUpdated.Bind(EventInfoUpdated);
				Dispatcher.Dispatch(new EventEvent(EventEvent.EVENT_INFO));

				// The guard keeps repeated entries from binding RefreshTimers twice.
				if (!_metaClockService.clockTicked.HasCallback(RefreshTimers))
				{
					_metaClockService.clockTicked.Bind(RefreshTimers);
				}
			}
			else
			{
				_root.SetActive(false);

				int count = _eventModel.orderedEventIds.Count;
				for (int i = 0; i < count; ++i)
				{
					// EventInfoUpdated adds a new info listener on each entry, so clearing them
					// here stops repeated visits from stacking up calls.
					_carousel.GetEventTile(i).infoButton.onClick.RemoveAllListeners();

					if (_metaClockService.clockTicked.HasCallback(RefreshTimers))
					{
						_metaClockService.clockTicked.Unbind(RefreshTimers);
					}
				}
			}
		}

		private void EventInfoUpdated(bool b)
		{
			// One-shot handler: it unbinds itself first.
			_eventModel.eventInfoUpdated.Unbind(EventInfoUpdated);

			int timeStamp = EventHelper.GetTimeStamp();
			int count = _eventModel.orderedEventIds.Count;

			// i is declared outside the loop so the second loop picks up at the first unused tile.
			// With 3 events and 5 tiles, tiles 3 and 4 are hidden.
			int i = 0;
			for (; i < count; ++i)
			{
				EventConfig eventConfig = _eventModel.idToEventConfig[_eventModel.orderedEventIds[i]];
				string eventVisualPath = PathHelper.EVENT_LIST_PORTRAIT_PATH + eventConfig.mainVisual;

				string enterStr = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "ENTER").ToUpper();

				_carousel.GetEventTile(i).SetEventChoiceTile(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, eventVisualPath, (AssetType)5) as Sprite, eventConfig);
				_carousel.GetEventTile(i).enterButton.InitButton();
				// Only state 3 gets a click action; state 1 shows the same text with none. Each
				// lambda captures its own eventConfig, so every tile keeps its own event id.
				_carousel.GetEventTile(i).enterButton.SetState(3, enterStr, (state) => OnSelectEvent(eventConfig.eventId));
				_carousel.GetEventTile(i).enterButton.SetState(1, enterStr, null);
				
				_carousel.GetEventTile(i).infoButton.onClick.AddListener((state) => OnEventInfo(eventConfig.eventId));

				// Before the start time, a tile shows the time until start. Before closing, it
				// shows the time left, in ALERT_RED under 3600 seconds and SUN_YELLOW otherwise.
				// For a closed event neither call is made, and RefreshListWithFilters hides its
				// tile.
				if (timeStamp < eventConfig.startingTime)
				{
					_carousel.GetEventTile(i).LockAnnounced(StringFormatHelper.SecondToTime(eventConfig.startingTime - timeStamp), _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "LABEL_STARTS_IN"));
				}
				else if (timeStamp < eventConfig.closingTime)
				{
					// The second colour is VALID_GREEN only when every mission is done. For
					// example, 3 of 3 gives 1f; with zero missions, 0/0 is NaN, which is not 1, so
					// PUR_WHITE is used.
					_carousel.GetEventTile(i).RefreshUnlocked(StringFormatHelper.SecondToTime(eventConfig.closingTime - timeStamp), GetInfoTextFromMeta(eventConfig), (eventConfig.closingTime - timeStamp < 3600) ? CustomColorHelper.ALERT_RED : CustomColorHelper.SUN_YELLOW, (float)ComputeMissionCounts(eventConfig.missionIds) / (float)eventConfig.missionIds.Count == 1f ? CustomColorHelper.VALID_GREEN : CustomColorHelper.PUR_WHITE, 0);
				}

				if (_playerModel.playerLevel < eventConfig.levelRequired)
				{
					StringBuilder sb = new StringBuilder(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "MIN_LVL_REQUIREMENT"));
					// Puts the required level into the "{:PlayerLevel}" placeholder of the
					// localized text.
					sb = sb.Replace("{:PlayerLevel}", eventConfig.levelRequired.ToString());
					_carousel.GetEventTile(i).LockLevelRequirement(sb.ToString());
				}
				else
				{
					_carousel.GetEventTile(i).UnlockLevelRequirement();
				}
			}

			int tmsCount = _carousel.GetEventTilesCount();
			for (; i < tmsCount; ++i)
			{
				_carousel.GetEventTile(i).gameObject.SetActive(false);
			}

			RefreshListWithFilters();
		}

		private string GetInfoTextFromMeta(EventConfig eventConfig)
		{
			string info = string.Empty;
			if (eventConfig.meta == EventMetaEnum.MISSIONS)
			{
				// The percentage is floored: 2 of 3 missions gives 66.67, shown as 66. The
				// "COMPLETED" text appears only at exactly 100.
				int completionPercentage = Mathf.FloorToInt(((float)ComputeMissionCounts(eventConfig.missionIds) / (float)eventConfig.missionIds.Count) * 100f);

				StringBuilder sb = new StringBuilder();

				if (completionPercentage == 100)
				{
					sb.Append(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "COMPLETED"));
				}
				else
				{
					sb.Append(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "COMPLETION"));
					sb = sb.Replace("{:CompletionPercentage}", completionPercentage.ToString());
				}

				info = sb.ToString();
			}
			else if (eventConfig.meta == EventMetaEnum.POINTS || eventConfig.meta == EventMetaEnum.POINTS_LEADERBOARD)
			{
				// Counts steps from the start until the first one whose point value is above the
				// player's points. With steps at 100, 250 and 500 and 300 points, stepindex is 2,
				// giving the fraction of 2 and 3. Leaderboard events omit the step label.
				int stepindex = 0;
				for (; stepindex < eventConfig.eventStepRewardConfigs.Count; ++stepindex)
				{
					int currentPoint = _playerModel.itemStock.GetQuantity(eventConfig.pointItemId);
					if (eventConfig.eventStepRewardConfigs[stepindex].pointValue > currentPoint)
					{
						break;
					}
				}

				info = eventConfig.meta == EventMetaEnum.POINTS_LEADERBOARD ? string.Empty : _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "LABEL_STEP");
				info += StringFormatHelper.GetFractionFormat(stepindex.ToString(), eventConfig.eventStepRewardConfigs.Count.ToString());
			}

			return info;
		}

		protected int ComputeMissionCounts(List<uint> missionIds)
		{
			int compteur = 0;
			for (int k = 0; k < missionIds.Count; k++)
			{
				// A mission counts as complete when bit 0 of its objectives value is set.
				if ((_playerModel.missionIdToObjectives[missionIds[k]] & 1) != 0)
				{
					compteur++;
				}
			}

			return compteur;
		}

		private void RefreshListWithFilters()
		{
			int orderedEventIdsCount = _eventModel.orderedEventIds.Count;
			int timeStamp = EventHelper.GetTimeStamp();

			for (int i = 0; i < orderedEventIdsCount; i++)
			{
				EventConfig eventConfig =_eventModel.idToEventConfig[_eventModel.orderedEventIds[i]];
				// A tile stays visible when the filter shares a bit with the event's type and the
				// event has not closed. Tile i matches ordered event i.
				if (((int)_currentMetaFilter & eventConfig.type) != 0 && eventConfig.closingTime > timeStamp)
				{
					_carousel.GetEventTile(i).gameObject.SetActive(true);
				}
				else
				{
					_carousel.GetEventTile(i).gameObject.SetActive(false);
				}
			}
		}

		private void RefreshTimers()
		{
			int timeStamp = EventHelper.GetTimeStamp();
			// Only events that have not started or are still open get new timer text; tiles of
			// closed events keep their last text.
			for (int eventCount = _eventModel.orderedEventIds.Count, i = 0; i < eventCount; ++i)
			{
				EventConfig eventConfig = _eventModel.idToEventConfig[_eventModel.orderedEventIds[i]];
				if (timeStamp < eventConfig.startingTime)
				{
					_carousel.GetEventTile(i).RefreshTimer(StringFormatHelper.SecondToTime(eventConfig.startingTime - timeStamp));
				}
				else if (timeStamp < eventConfig.closingTime)
				{
					_carousel.GetEventTile(i).RefreshTimer(StringFormatHelper.SecondToTime(eventConfig.closingTime - timeStamp));
				}
			}
		}
	}
}
