/*
 * Event-mode counterpart of SimulateController. Execute looks up the event mission by the id in
 * the EventSimulateEvent, records the id and count on the player model, and sends an
 * event.simulate request with the current event id. On success the player pays the entry and
 * simulation prices per run, and both the daily try and daily completion counts grow by the run
 * count. Base loot handling and simulateMissionEnded follow.
 */
using RenleTia;
using Valmetec.Network;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Type;

namespace CyneTor.Controller
{
	public class SimulateEventController : NetworkAbstractLootController
	{
		private EventModel _eventModel;

		private EventMissionConfig _missionConfig;

		public SimulateEventController() : base() { }

		public override void CreationComplete()
		{
			base.CreationComplete();

			_eventModel = this.GetModel<EventModel>();
		}

		public override void Reset()
		{
			_missionConfig = null;
			_playerModel.simulatedMissionCount = 0;
		}

		public override void Execute()
		{
			EventSimulateEvent cEvent = evt as EventSimulateEvent;
			_missionConfig = _eventModel.idToMissionConfig[cEvent.missionId];

			_playerModel.simulatedMissionId = _missionConfig.missionId;
			_playerModel.simulatedMissionCount = cEvent.simulateOccurrence;

			_params["eventId"] = _eventModel.currentConfig.eventId;
			_params["missionId"] = cEvent.missionId;
			_params["number"] = cEvent.simulateOccurrence;

			_networkCommonReponseModel.Clear();
			PushActivity(new Activity("event.simulate", _params, _networkCommonReponseModel));
		}

		public override void NetworkActivitySuccess()
		{
			_playerModel.RemoveItems(_missionConfig.entryPrice.itemId, _missionConfig.entryPrice.amount * _playerModel.simulatedMissionCount);
			_playerModel.RemoveItems(_missionConfig.simulationPrice.itemId, _missionConfig.simulationPrice.amount * _playerModel.simulatedMissionCount);
			// Unlike the campaign version, daily tries also grow here. For example, 2 runs add 2
			// to both counters.
			_playerModel.missionIdToDailyTry[_missionConfig.missionId] += _playerModel.simulatedMissionCount;
			_playerModel.missionIdToDailyCompletion[_missionConfig.missionId] += _playerModel.simulatedMissionCount;
			base.NetworkActivitySuccess();

			_playerModel.simulateMissionEnded.Execute();
		}
	}
}
