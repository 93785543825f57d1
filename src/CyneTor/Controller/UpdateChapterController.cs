/*
 * Sets the player's game mode to CAMPAIGN and makes the chapter named by the CampaignEvent's
 * otherId the current chapter config. A missing id throws from the lookup.
 * UpdateProgressionController reads this current chapter to find its hard chapter.
 */
using RenleTia;
using Valmetec.Controller;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Model;

namespace CyneTor.Controller
{
	/// <summary>
	/// Select the current Chapter in the CampaignModel,
	/// Using the CampaignEvent.OtherId to set CurrentChapterConfig
	/// </summary>
	public class UpdateChapterController : AbstractController
	{
		#region Private Members
		private CampaignModel _campaignModel;
		private PlayerModel _playerModel;
		#endregion

		public UpdateChapterController() : base() { }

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
			_playerModel.selectedGameModeEnum = GameModeEnum.CAMPAIGN;
			_campaignModel.currentChapterConfig = _campaignModel.chapterIdToChapterConfig[(evt as CampaignEvent).otherId];
		}
		#endregion
	}
}
