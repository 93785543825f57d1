/*
 * Copies the chapter id and the look-to-complete flag from the triggering SelectChapterEvent into
 * the campaign model.
 */
using RenleTia;
using Valmetec.Controller;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Model;

namespace CyneTor.Controller
{
	/// <summary>
	/// Update the current Model to change the selected Chapter.
	/// </summary>
	public class SelectChapterController : AbstractController
	{
		#region Private Members
		private CampaignModel _campaignModel;
		#endregion

		public SelectChapterController() : base() { }

		#region Initialization
		public override void CreationComplete()
		{
			_campaignModel = this.GetModel<CampaignModel>();
		}
		#endregion

		#region Core
		public override void Reset() { }

		public override void Execute()
		{
			// Unlike UpdateChapterController, this only stores the selected id and flag; it sets
			// neither the current chapter config nor the game mode.
			_campaignModel.isLookingToCompleteChapter = this.GetEvent<SelectChapterEvent>().isLookToComplete;
			_campaignModel.selectedChapterId = this.GetEvent<SelectChapterEvent>().chapterId;
		}
		#endregion
	}
}
