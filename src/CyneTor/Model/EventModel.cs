/*
 * Holds event and event-mission configs and the player's per-mission objective, daily completion
 * and daily try counts, all exposed as synchronised properties under "player/events". SortEvents
 * builds orderedEventIds from idToEventConfig for a given player level and time. The currentConfig
 * and currentMissionConfig setters announce selection changes through their signals.
 */
using System.Collections.Generic;
using Valmetec.Model;
using Valmetec.Network;
using Signal;
using CyneTor.Type;

namespace CyneTor.Model
{
	[SyncModel(name = "player/events")]
	public class EventModel : AbstractStateModel
	{
		private uint _targetMissionId;

		private EventConfig _currentConfig;

		private EventMissionConfig _currentMissionConfig;

		private Dictionary<uint, EventConfig> _idToEventConfig = new Dictionary<uint, EventConfig>();

		private Dictionary<uint, EventMissionConfig> _idToMissionConfig = new Dictionary<uint, EventMissionConfig>();

		private Dictionary<uint, int> _missionIdToPlayerObjectives = new Dictionary<uint, int>();

		private Dictionary<uint, int> _missionIdToPlayerDailyCompletion = new Dictionary<uint, int>();

		private Dictionary<uint, int> _missionIdToPlayerDailyTry = new Dictionary<uint, int>();

		private List<uint> _orderedEventIds = new List<uint>();

		private Signal<uint> _eventSelectionChanged = new Signal<uint>();

		private Signal<uint> _missionSelectionChanged = new Signal<uint>();

		private Signal<bool> _eventInfoUpdated = new Signal<bool>();

		/// <summary>
		/// The synchronised setters replace the whole dictionary, so code that still holds the
		/// previous instance does not see the new data.
		/// </summary>
		[SyncProperty]
		public Dictionary<uint, EventConfig> idToEventConfig
		{
			get
			{
				return this._idToEventConfig;
			}
			set
			{
				this._idToEventConfig = value;
			}
		}

		[SyncProperty]
		public Dictionary<uint, EventMissionConfig> idToMissionConfig
		{
			get
			{
				return this._idToMissionConfig;
			}
			set
			{
				this._idToMissionConfig = value;
			}
		}

		[SyncProperty]
		public Dictionary<uint, int> missionIdToPlayerObjectives
		{
			get
			{
				return this._missionIdToPlayerObjectives;
			}
			set
			{
				this._missionIdToPlayerObjectives = value;
			}
		}

		[SyncProperty]
		public Dictionary<uint, int> missionIdToPlayerDailyCompletion
		{
			get
			{
				return this._missionIdToPlayerDailyCompletion;
			}
			set
			{
				this._missionIdToPlayerDailyCompletion = value;
			}
		}

		[SyncProperty]
		public Dictionary<uint, int> missionIdToPlayerDailyTry
		{
			get
			{
				return this._missionIdToPlayerDailyTry;
			}
			set
			{
				this._missionIdToPlayerDailyTry = value;
			}
		}

		public List<uint> orderedEventIds
		{
			get
			{
				return this._orderedEventIds;
			}
			set
			{
				this._orderedEventIds = value;
			}
		}

		public uint targetMissionId
		{
			get
			{
				return this._targetMissionId;
			}
			set
			{
				this._targetMissionId = value;
			}
		}

		public EventConfig currentConfig
		{
			get
			{
				return this._currentConfig;
			}
			set
			{
				// value.eventId is read after the field is stored, so a null assignment throws
				// with the field already cleared.
				this._currentConfig = value;
				this._eventSelectionChanged.Execute(value.eventId);
			}
		}

		public EventMissionConfig currentMissionConfig
		{
			get
			{
				return this._currentMissionConfig;
			}
			set
			{
				this._currentMissionConfig = value;
				this._missionSelectionChanged.Execute(value.missionId);
			}
		}

		public Signal<uint> eventSelectionChanged
		{
			get
			{
				return this._eventSelectionChanged;
			}
		}

		public Signal<uint> missionSelectionChanged
		{
			get
			{
				return this._missionSelectionChanged;
			}
		}

		public Signal<bool> eventInfoUpdated
		{
			get
			{
				return this._eventInfoUpdated;
			}
		}

		/// <summary>
		/// Splits events into four groups and joins them in this order: level met and not yet
		/// started, by startingTime; level met and started, by closingTime; level too high and not
		/// started, by startingTime; level too high and started, by closingTime. An event counts as
		/// started once timeStamp reaches startingTime. closingTime only sets the order, so events
		/// that have closed still appear. Example at level 5 and time 100: A (level 3, start 150)
		/// comes before B (level 3, start 50), and B comes before C (level 8, start 120).
		/// </summary>
		public void SortEvents(int playerLevel, int timeStamp)
		{
			List<EventConfig> list = new List<EventConfig>();
			List<EventConfig> list2 = new List<EventConfig>();
			List<EventConfig> list3 = new List<EventConfig>();
			List<EventConfig> list4 = new List<EventConfig>();
			List<EventConfig> list5 = new List<EventConfig>();
			foreach (EventConfig value3 in idToEventConfig.Values)
			{
				if (value3.levelRequired <= playerLevel)
				{
					if (timeStamp < value3.startingTime)
					{
						list.Add(value3);
						continue;
					}
					list2.Add(value3);
				}
				else if (timeStamp < value3.startingTime)
				{
					list3.Add(value3);
				}
				else
				{
					list4.Add(value3);
				}
			}
			// List.Sort is not stable, so events with equal times can come out in any order.
			list.Sort(SortByStartingTime);
			list2.Sort(SortByClosingTime);
			list3.Sort(SortByStartingTime);
			list4.Sort(SortByClosingTime);
			list5.AddRange(list);
			list5.AddRange(list2);
			list5.AddRange(list3);
			list5.AddRange(list4);
			int count = list5.Count;
			_orderedEventIds.Clear();
			for (int i = 0; i < count; i++)
			{
				_orderedEventIds.Add(list5[i].eventId);
			}
		}

		/// <summary>
		/// Sorts in ascending order; SortEvents passes both comparators as Comparison delegates.
		/// </summary>
		public int SortByStartingTime(EventConfig event1, EventConfig event2)
		{
			return event1.startingTime.CompareTo(event2.startingTime);
		}

		public int SortByClosingTime(EventConfig event1, EventConfig event2)
		{
			return event1.closingTime.CompareTo(event2.closingTime);
		}
	}
}
