/*
 * Asks the server to prepare the selected event mission. Execute sends the current event and
 * mission ids, plus the troop, the selected order ids and the leader for the selected game mode,
 * as an event.prepare request. It then fires the battle model's missionPrepared signal.
 */
using RenleTia;
using Valmetec.Network;
using CyneTor.Model;

namespace CyneTor.Controller
{
	public class EventMissionPrepareController : NetworkAbstractCommonController
	{
		#region Private Members
		private EventModel _eventModel;
		private BattleModel _battleModel;
		#endregion

		public EventMissionPrepareController() : base() { }

		#region Initialization
		public override void CreationComplete()
		{
			base.CreationComplete();

			_eventModel = this.GetModel<EventModel>();
			_battleModel = this.GetModel<BattleModel>();
		}
		#endregion

		#region Core
		public override void Execute()
		{
			// The parameters are cleared first, so values left from an earlier request are not
			// sent.
			_params.Clear();
			_params["eventId"] = _eventModel.currentConfig.eventId;
			_params["missionId"] = _eventModel.currentMissionConfig.missionId;
			_params["soldiers"] = _playerModel.GetTroopByGameMode(_playerModel.selectedGameModeEnum);
			_params["orders"] = _playerModel.GetSelectedOrderIdsByGameMode(_playerModel.selectedGameModeEnum);
			_params["leader"] = _playerModel.gameModeToPlayerTactic[_playerModel.selectedGameModeEnum].leaderSoldierId;

			PushActivity(new Activity("event.prepare", _params, _networkCommonReponseModel));

			// This fires right after the push, not from a success callback.
			_battleModel.missionPrepared.Execute();
		}
		#endregion
	}
}
