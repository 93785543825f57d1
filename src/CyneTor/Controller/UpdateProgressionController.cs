/*
 * Applies a finished campaign mission's objective mask to the player. Execute resolves the next
 * mission and, if there is one, the hard chapter and its first mission, then passes them to the
 * player model. Afterwards it may clear the target mission and, if the mask changed, update
 * campaign completion and request the progression animation.
 */
using Valmetec.Network;
using RenleTia;
using Valmetec.Model;
using CyneTor.Event;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Type;

namespace CyneTor.Controller
{
	public class UpdateProgressionController : NetworkAbstractController
	{
		#region Private Members
		private PlayerModel _playerModel;
		private CampaignModel _campaignModel;
		private ProgressionService _progressionService;
		#endregion

		public UpdateProgressionController() : base() { }

		#region Initialization
		public override void CreationComplete()
		{
			base.CreationComplete();

			_playerModel = this.GetModel<PlayerModel>();
			_campaignModel = this.GetModel<CampaignModel>();
			_progressionService = this.GetService<ProgressionService>();
		}
		#endregion

		#region Core
		public override void Reset() { }

		public override void Execute()
		{
			// An id of 0 means there is no next mission or hard chapter, so null is passed
			// instead.
			MissionConfig nextMission = _campaignModel.currentMissionConfig.nextMissionId != 0 ?
				_campaignModel.missionIdToMissionConfig[_campaignModel.currentMissionConfig.nextMissionId] :
				null;
			
			MissionConfig hardChapterFirstMission = _campaignModel.currentChapterConfig.hardChapterId != 0 ?
				_campaignModel.missionIdToMissionConfig[_campaignModel.chapterIdToChapterConfig[_campaignModel.currentChapterConfig.hardChapterId].missionsIds[0]] :
				null;

			ChapterConfig hardChapter = _campaignModel.currentChapterConfig.hardChapterId != 0 ?
				_campaignModel.chapterIdToChapterConfig[_campaignModel.currentChapterConfig.hardChapterId] :
				null;

			int missionObjectivesCompletion = (evt as CampaignProgressionEvent).missionObjectives;
			// This is read before UpdateProgression is called, so it compares against the
			// objectives stored before this result. For example, a stored 1 and a new 3 counts as
			// progressing.
			bool isProgressing = missionObjectivesCompletion != _playerModel.missionIdToObjectives[_campaignModel.currentMissionConfig.missionId];

			_playerModel.UpdateProgression(
				_campaignModel.currentChapterConfig,
				hardChapter,
				_campaignModel.currentMissionConfig,
				nextMission,
				hardChapterFirstMission,
				(evt as CampaignProgressionEvent).missionObjectives,
				1
			);

			// If the next mission's bit 0 is still clear after the update, the target mission id
			// is reset to 0.
			if (nextMission != null && (_playerModel.missionIdToObjectives[nextMission.missionId] & 1) == 0)
			{
				_campaignModel.targetMissionId = 0;
			}

			if (isProgressing)
			{
				_progressionService.UpdateCampaignCompletion();
				_playerModel.playMissionProgressionAnimation = true;
			}
		}
		#endregion
	}
}
