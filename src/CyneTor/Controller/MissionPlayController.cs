/*
 * Reports a played mission to the server as a "mission.play" activity, built on the parameters the
 * base controller prepares.
 */
using RenleTia;
using CyneTor.Model;
using UnityEngine;
using Valmetec.Network;
using Valmetec.Model;
using CyneTor.Event;

namespace CyneTor.Controller
{
	public class MissionPlayController : AbstractMissionPlayController
	{
		private CampaignModel _campaignModel;

		public MissionPlayController ()
		{

		}

		public override void CreationComplete ()
		{
			base.CreationComplete ();

			_campaignModel = AbstractContextAccessor.GetModel<CampaignModel> (this);
		}

		public override void Execute ()
		{
			// The base runs first, and the keys below are then added to its parameters or replace
			// them.
			base.Execute ();

			_params ["reference"] = _campaignModel.currentMissionConfig.missionId;
			// Only the lowest bit of missionObjective counts as completion: 5 (binary 101) gives
			// true, 4 (binary 100) gives false.
			_params ["completed"] = (_battleModel.missionObjective & 1) != 0;
			_params ["soldierDead"] = _countOfSoldierDead;
			_params ["secondSpent"] = _battleModel.timer.totalTime;

			Activity activity = new Activity ("mission.play", _params, _networkCommonReponseModel);
			PushActivity (activity);
		}

		public override void Reset ()
		{
		}
	}
}
