/*
 * Sets the campaign target mission from the CampaignEvent's otherId, fires targetMissionChanged
 * with the new id, and turns off the progression animation flag.
 */
using RenleTia;
using Valmetec.Controller;
using CyneTor.Event;
using CyneTor.Model;

namespace CyneTor.Controller
{
	public class TargetMissionController : AbstractController
	{
		#region Private Members
		private CampaignModel _campaignModel;
		private PlayerModel _playerModel;
		#endregion

		public TargetMissionController() : base() { }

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
			_campaignModel.targetMissionId = this.GetEvent<CampaignEvent>().otherId;
			// The signal fires after the assignment, so listeners that read the model see the new
			// target.
			_campaignModel.targetMissionChanged.Execute(_campaignModel.targetMissionId);

			_playerModel.playMissionProgressionAnimation = false;
		}
		#endregion
	}
}
