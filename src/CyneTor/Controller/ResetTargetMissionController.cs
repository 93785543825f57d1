/*
 * Clears campaign targeting. Execute sets the target mission id to 0, asks the campaign model to
 * reset its configs and turns off the progression animation flag; unlike TargetMissionController,
 * no targetMissionChanged signal fires.
 */
using RenleTia;
using Valmetec.Controller;
using CyneTor.Model;

namespace CyneTor.Controller
{
	public class ResetTargetMissionController : AbstractController
	{
		#region Private Members
		private CampaignModel _campaignModel;
		private PlayerModel _playerModel;
		#endregion

		public ResetTargetMissionController() : base() { }

		#region Initialization
		public override void CreationComplete()
		{
			_campaignModel = this.GetModel<CampaignModel>();
			_playerModel = this.GetModel<PlayerModel>();
		}
		#endregion

		#region Core
		public override void Reset() { }

		public override void Execute()
		{
			_campaignModel.targetMissionId = 0;
			_campaignModel.ResetConfigs();

			_playerModel.playMissionProgressionAnimation = false;
		}
		#endregion
	}
}
