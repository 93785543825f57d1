/*
 * Sends a "mission.prepare" activity for the current mission and then fires the battle model's
 * missionPrepared signal. The activity carries the troop, order ids and leader that the player
 * chose for the selected game mode.
 */
using RenleTia;
using CyneTor.Model;
using Valmetec.Network;
using UnityEngine;

namespace CyneTor.Controller
{
	public class MissionPrepareController : NetworkAbstractCommonController
	{
		private CampaignModel _campaignModel;
		private BattleModel _battleModel;

		public MissionPrepareController ()
		{
		}

		public override void CreationComplete ()
		{
			base.CreationComplete ();

			_campaignModel = AbstractContextAccessor.GetModel<CampaignModel> (this);
			_battleModel = AbstractContextAccessor.GetModel<BattleModel> (this);
		}

		public override void Execute ()
		{
			// Clearing first keeps keys from an earlier request out of this one.
			_params.Clear ();

			_params ["reference"] = _campaignModel.currentMissionConfig.missionId;

			_params ["soldiers"] = _playerModel.GetTroopByGameMode (_playerModel.selectedGameModeEnum);
			_params ["orders"] = _playerModel.GetSelectedOrderIdsByGameMode (_playerModel.selectedGameModeEnum);
			// The selected game mode must already have an entry in gameModeToPlayerTactic.
			_params ["leader"] = _playerModel.gameModeToPlayerTactic [_playerModel.selectedGameModeEnum].leaderSoldierId;


			PushActivity (new Activity ("mission.prepare", _params, _networkCommonReponseModel));

			// Fired only after the activity has been pushed.
			_battleModel.missionPrepared.Execute ();
		}
	}
}
