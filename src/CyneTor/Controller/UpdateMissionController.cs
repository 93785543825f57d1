/*
 * Makes the mission named by the CampaignEvent's otherId the current campaign mission. It then
 * points the battle model at that mission's battle config and copies its wave count.
 */
using RenleTia;
using Valmetec.Controller;
using CyneTor.Event;
using CyneTor.Model;

namespace CyneTor.Controller
{
	/// <summary>
	/// Select the current Mission in the CampaignModel and BattleModel,
	/// Using the CampaignEvent.OtherId to set CurrentMissionConfig.
	/// </summary>
	public class UpdateMissionController : AbstractController
	{
		#region Private Members
		private CampaignModel _campaignModel;
		private BattleModel _battleModel;
		#endregion

		public UpdateMissionController() : base() { }

		#region Initialization
		public override void CreationComplete()
		{
			_campaignModel = this.GetModel<CampaignModel>();
			_battleModel = this.GetModel<BattleModel>();
		}
		#endregion

		#region Core
		public override void Reset() { }

		public override void Execute()
		{
			// Order matters here: the battle lookup uses the mission config set on this line, and
			// the wave count reads the battle config set next.
			_campaignModel.currentMissionConfig = _campaignModel.missionIdToMissionConfig[(evt as CampaignEvent).otherId];
			_battleModel.currentConfig = _battleModel.idToConfig[_campaignModel.currentMissionConfig.battleId];
			_battleModel.waveCount = _battleModel.currentConfig.waves.Count;
		}
		#endregion
	}
}
