/*
 * Loads the campaign data once. While the model is not ready, Execute reads the converter JSON
 * asset, parses it into chapter and mission configs, stores them and picks the starting chapter
 * and mission. It then marks the model ready, so later runs do nothing.
 */
using System.Collections.Generic;
using ZalroZa;
using RenleTia;
using Valmetec.Controller;
using Valmetec.Model;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Type;
using CyneTor.Parser;
using UnityEngine;

namespace CyneTor.Controller
{
	public class CampaignInitializationController : AbstractController
	{
		#region Private Members
		private CampaignModel _campaignModel;
		private LoadAssetService _loadAssetService;
		#endregion

		public CampaignInitializationController() : base() { }

		#region Initialization
		public override void CreationComplete()
		{
			_campaignModel = this.GetModel<CampaignModel>();
			_loadAssetService = this.GetService<LoadAssetService>();
		}

		#endregion

		#region Core
		public override void Reset() { }
		#endregion

		public override void Execute()
		{
			if (_campaignModel.state != ModelState.READY)
			{
				TextAsset config = _loadAssetService.LoadTextAsset(AssetBundlesHelper.GAMEDATA_ASSETS, "JSON/Data/PvE_Converter");
				ParseContext(config);

				_campaignModel.state = ModelState.READY;
			}
		}

		#region Utils
		private void ParseContext(TextAsset asset)
		{
			List<ChapterConfig> chapterConfigs = new List<ChapterConfig>();
			List<MissionConfig> missionConfigs = new List<MissionConfig>();

			int firstChapterIndex = 0;
			int firstMissionIndex = 0;

			bool hasFirstMissionId = false;

			CampaignParser.Parse(asset.text, chapterConfigs, missionConfigs);

			_campaignModel.FillCollections(chapterConfigs, missionConfigs);

			// --- select first chapterId
			int idChapterIndex = chapterConfigs.Count;
			for (int i = 0; i < idChapterIndex; i++)
			{
				// The first chapter with index 0 and NORMAL type is chosen. If none matches,
				// firstChapterIndex stays 0, which is the first parsed chapter.
				if (chapterConfigs[i].index == 0 && chapterConfigs[i].type == Enum.MissionTypeEnum.NORMAL)
				{
					firstChapterIndex = i;
					break;
				}
			}

			// --- select first missionId
			int idMissionIndex = missionConfigs.Count;
			for (int i = 0; i < idMissionIndex; i++)
			{
				// The flag keeps the earliest mission of that chapter. The loop keeps running, but
				// later matches are ignored. If no mission matches, the first parsed mission is
				// used.
				if (!hasFirstMissionId && missionConfigs[i].chapterId == chapterConfigs[firstChapterIndex].id)
				{
					firstMissionIndex = i;
					hasFirstMissionId = true;
				}
			}

			// If either list is empty, these indexers throw ArgumentOutOfRangeException.
			_campaignModel.SetFirstMissionAndChapter(chapterConfigs[firstChapterIndex], missionConfigs[firstMissionIndex]);
		}
		#endregion
	}
}
