/*
 * Runs a campaign mission several times as a simulation through the server. Execute stores the
 * mission config and count, records them on the player model and sends a mission.simulate request.
 * On success the player pays both prices per run and the daily completion count grows. Base loot
 * handling then runs and simulateMissionEnded fires.
 */
using RenleTia;
using Valmetec.Network;
using CyneTor.Event;
using CyneTor.Model;
using CyneTor.Type;

namespace CyneTor.Controller
{
	public class SimulateController : NetworkAbstractLootController
	{
		#region Private Members
		private CampaignModel _campaignModel;

		private MissionConfig _missionConfig;
		#endregion

		public SimulateController() : base() { }

		#region Initialization
		public override void CreationComplete()
		{
			base.CreationComplete();

			_campaignModel = this.GetModel<CampaignModel>();
		}
		#endregion

		#region Core
		/// <summary>
		/// Clears what Execute stored, both of which NetworkActivitySuccess reads.
		/// </summary>
		public override void Reset()
		{
			_missionConfig = null;
			_playerModel.simulatedMissionCount = 0;
		}

		public override void Execute()
		{
			CampaignSimulateEvent cEvent = evt as CampaignSimulateEvent;
			_missionConfig = _campaignModel.missionIdToMissionConfig[cEvent.otherId];
			_playerModel.simulatedMissionId = _missionConfig.missionId;
			_playerModel.simulatedMissionCount = cEvent.simulateOccurrence;
			_params["reference"] = _missionConfig.missionId;
			_params["number"] = _playerModel.simulatedMissionCount;

			_networkCommonReponseModel.Clear();
			PushActivity(new Activity("mission.simulate", _params, _networkCommonReponseModel));
		}

		public override void NetworkActivitySuccess()
		{
			// The costs scale with the run count. For example, 3 runs at a simulation price of 1
			// and an entry price of 6 remove 3 and 18 of the respective items.
			_playerModel.RemoveItems(_missionConfig.simulationPrice.itemId, _playerModel.simulatedMissionCount * _missionConfig.simulationPrice.amount);
			_playerModel.RemoveItems(_missionConfig.entryPrice.itemId, _playerModel.simulatedMissionCount * _missionConfig.entryPrice.amount);
			_playerModel.missionIdToDailyCompletion[_missionConfig.missionId] += _playerModel.simulatedMissionCount;

			base.NetworkActivitySuccess();

			_playerModel.simulateMissionEnded.Execute();
		}
		#endregion
	}
}
