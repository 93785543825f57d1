/*
 * Refreshes event data from the server. Execute pulls the event model. On success, the player's
 * per-mission state for the missions of every event config is rebuilt from the event model. Events
 * are then sorted by player level and the current timestamp, the model is marked ready, and
 * eventInfoUpdated fires with true.
 */
using RenleTia;
using Valmetec.Network;
using Valmetec.Model;
using CyneTor.Model;

namespace CyneTor.Controller
{
	public class GetEventInfoController : NetworkAbstractController
	{
		#region Private Members
		private EventModel _eventModel;
		private PlayerModel _playerModel;
		#endregion

		public GetEventInfoController() : base() { }

		#region Initialization
		public override void CreationComplete()
		{
			base.CreationComplete();

			_eventModel = this.GetModel<EventModel>();
			_playerModel = this.GetModel<PlayerModel>();
		}
		#endregion

		#region Core
		public override void Reset() { }

		public override void Execute()
		{
			PullModel(_eventModel);
		}

		public override void NetworkActivitySuccess()
		{
			int currentTimeStamp = Helper.EventHelper.GetTimeStamp();

			SyncEventProgression();
			_eventModel.SortEvents(_playerModel.playerLevel, currentTimeStamp);
			_eventModel.state = ModelState.READY;
			_eventModel.eventInfoUpdated.Execute(true);
		}
		#endregion

		#region Utils
		private void SyncEventProgression()
		{
			foreach (uint eventId in _eventModel.idToEventConfig.Keys)
			{
				Type.EventConfig eventConfig = _eventModel.idToEventConfig[eventId];
				for (int missionLength = eventConfig.missionIds.Count, missionIndex = 0; missionIndex < missionLength; missionIndex++)
				{
					uint missionId = eventConfig.missionIds[missionIndex];

					// Every event mission starts locked. Missions with no server entry get 0 for
					// objectives, daily tries and daily completions.
					_playerModel.missionIdToUnlockState[missionId] = false;
					_playerModel.missionIdToObjectives[missionId] = _eventModel.missionIdToPlayerObjectives.ContainsKey(missionId) ? _eventModel.missionIdToPlayerObjectives[missionId] : 0;
					_playerModel.missionIdToDailyTry[missionId] = _eventModel.missionIdToPlayerDailyTry.ContainsKey(missionId) ? _eventModel.missionIdToPlayerDailyTry[missionId] : 0;
					_playerModel.missionIdToDailyCompletion[missionId] = _eventModel.missionIdToPlayerDailyCompletion.ContainsKey(missionId) ? _eventModel.missionIdToPlayerDailyCompletion[missionId] : 0;
				}

				if (eventConfig.missionIds.Count > 0)
				{
					// The first mission of each event with at least one mission is always
					// unlocked.
					_playerModel.missionIdToUnlockState[eventConfig.missionIds[0]] = true;
				}
			}

			// In the second pass, a mission whose objective mask has bit 0 set unlocks the next
			// mission in its event's list. For example, finishing the second of three missions
			// unlocks the third, while finishing the last one unlocks nothing.
			foreach (uint missionId in _playerModel.missionIdToObjectives.Keys)
			{
				// Ids with no event mission config are skipped.
				if (_eventModel.idToMissionConfig.ContainsKey(missionId))
				{
					Type.EventMissionConfig eventMissionConfig = _eventModel.idToMissionConfig[missionId];
					if ((_playerModel.missionIdToObjectives[missionId] & 1) != 0)
					{
						Type.EventConfig eventConfig = _eventModel.idToEventConfig[eventMissionConfig.eventId];
						int missionIndex = eventConfig.missionIds.IndexOf(eventMissionConfig.missionId) + 1;

						if (missionIndex < eventConfig.missionIds.Count)
						{
							Type.EventMissionConfig eventNextMissionConfig = _eventModel.idToMissionConfig[eventConfig.missionIds[missionIndex]];
							_playerModel.missionIdToUnlockState[eventNextMissionConfig.missionId] = true;
						}
					}
				}
			}
		}
		#endregion
	}
}
