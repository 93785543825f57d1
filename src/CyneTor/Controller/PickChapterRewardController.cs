/*
 * Claims a chapter reward. Execute sends the chapter id from the CampaignEvent as a
 * chapter.collect request. On success the chapter is added to the rewarded set, the base loot
 * handling runs, and chapterRewardClaim fires with that id.
 */
using RenleTia;
using Valmetec.Network;
using CyneTor.Event;
using CyneTor.Model;

namespace CyneTor.Controller
{
	public class PickChapterRewardController : NetworkAbstractLootController
	{
		#region Private Members
		private CampaignModel _campaignModel;
		#endregion

		/// <summary>
		/// This holds uint.MaxValue until Execute stores a real chapter id.
		/// </summary>
		private uint _chapterId = uint.MaxValue;

		public PickChapterRewardController() : base() { }

		#region Initialization
		public override void CreationComplete()
		{
			base.CreationComplete();

			_campaignModel = this.GetModel<CampaignModel>();
			_playerModel = this.GetModel<PlayerModel>();
			_rewardModel = this.GetModel<RewardModel>();
		}
		#endregion

		#region Core
		public override void Reset() { }

		public override void Execute()
		{
			CampaignEvent cEvent = evt as CampaignEvent;
			_chapterId = cEvent.otherId;

			_params["reference"] = _chapterId;

			PushActivity(new Activity("chapter.collect", _params, _networkCommonReponseModel));
		}

		public override void NetworkActivitySuccess()
		{
			_playerModel.chapterIdRewarded.Add(_chapterId);

			base.NetworkActivitySuccess();

			_playerModel.chapterRewardClaim.Execute(_chapterId);
		}
		#endregion
	}
}
