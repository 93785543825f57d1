/*
 * Builds and holds the campaign graph of chapters and missions, and tracks which chapter and
 * mission are selected or current. FillCollections sorts chapters by index and chains normal
 * chapters through previous and next ids. It attaches each hard chapter to the normal chapter at
 * the same position and links missions into one sequence across chapter boundaries.
 * SetFirstMissionAndChapter records the starting point that ResetConfigs later restores. Both
 * write the fields directly, so no change signal fires, whereas the currentChapterConfig and
 * currentMissionConfig setters do raise their signals.
 */
using System.Collections.Generic;
using Valmetec.Model;
using Signal;
using CyneTor.Type;

namespace CyneTor.Model
{
	public class CampaignModel : AbstractStateModel
	{
		public Dictionary<uint, ChapterConfig> chapterIdToChapterConfig = new Dictionary<uint, ChapterConfig>();

		public Dictionary<uint, MissionConfig> missionIdToMissionConfig = new Dictionary<uint, MissionConfig>();

		public Dictionary<uint, uint> missionIdToChapterId = new Dictionary<uint, uint>();

		public List<uint> orderedNormalChapterIds = new List<uint>();

		public List<uint> orderedHardChapterIds = new List<uint>();

		private ChapterConfig _firstChapterConfig;

		private MissionConfig _firstMissionConfig;

		private uint _selectedChapterId;

		private Signal<uint> _selectedChapterChanged = new Signal<uint>();

		private bool _isLookingToCompleteChapter;

		private ChapterConfig _currentChapterConfig;

		private MissionConfig _currentMissionConfig;

		private Signal<uint> _currentChapterChanged = new Signal<uint>();

		private Signal<uint> _currentMissionChanged = new Signal<uint>();

		private Signal<uint> _targetMissionChanged = new Signal<uint>();

		private uint _targetMissionId;

		public uint selectedChapterId
		{
			get
			{
				return this._selectedChapterId;
			}
			set
			{
				// An equal id is ignored unless isLookingToCompleteChapter is true; in that case
				// the same chapter is announced again.
				if (value != this._selectedChapterId || this._isLookingToCompleteChapter)
				{
					this._selectedChapterId = value;
					this._selectedChapterChanged.Execute(this._selectedChapterId);
				}
			}
		}

		public bool isLookingToCompleteChapter
		{
			get
			{
				return this._isLookingToCompleteChapter;
			}
			set
			{
				if (value != this._isLookingToCompleteChapter)
				{
					this._isLookingToCompleteChapter = value;
				}
			}
		}

		public ChapterConfig currentChapterConfig
		{
			get
			{
				return this._currentChapterConfig;
			}
			set
			{
				this._currentChapterConfig = value;
				this._currentChapterChanged.Execute(value.id);
			}
		}

		public MissionConfig currentMissionConfig
		{
			get
			{
				return this._currentMissionConfig;
			}
			set
			{
				this._currentMissionConfig = value;
				this._currentMissionChanged.Execute(value.missionId);
			}
		}

		public uint targetMissionId
		{
			get
			{
				return this._targetMissionId;
			}
			set
			{
				this._targetMissionId = value;
			}
		}

		public Signal<uint> selectedChapterChanged
		{
			get
			{
				return this._selectedChapterChanged;
			}
		}

		public Signal<uint> currentChapterChanged
		{
			get
			{
				return this._currentChapterChanged;
			}
		}

		public Signal<uint> currentMissionChanged
		{
			get
			{
				return this._currentMissionChanged;
			}
		}

		public Signal<uint> targetMissionChanged
		{
			get
			{
				return this._targetMissionChanged;
			}
		}

		/// <summary>
		/// Must run before ResetConfigs, which reads _firstChapterConfig.id.
		/// </summary>
		public void SetFirstMissionAndChapter(ChapterConfig chapter, MissionConfig mission)
		{
			this._firstChapterConfig = chapter;
			this._firstMissionConfig = mission;
			this._currentChapterConfig = chapter;
			this._currentMissionConfig = mission;
			this._selectedChapterId = chapter.id;
		}

		public void ResetConfigs()
		{
			this._currentMissionConfig = this._firstMissionConfig;
			this._currentChapterConfig = this._firstChapterConfig;
			this._selectedChapterId = this._firstChapterConfig.id;
		}

		public void FillCollections(List<ChapterConfig> chapters, List<MissionConfig> missions)
		{
			// Sorts the caller's list in place by index, and the loops below depend on that order.
			chapters.Sort((ChapterConfig a, ChapterConfig b) => a.index.CompareTo(b.index));
			int count = chapters.Count;
			uint previousChapterId = 0u;
			for (int i = 0; i < count; i++)
			{
				this.chapterIdToChapterConfig.Add(chapters[i].id, chapters[i]);
				if (chapters[i].type == CyneTor.Enum.MissionTypeEnum.NORMAL)
				{
					// Example: normal chapters with ids 10 and 20, sorted by index, give chapter
					// 20 a previousChapterId of 10 and chapter 10 a nextChapterId of 20. The first
					// normal chapter gets no link here.
					if (this.orderedNormalChapterIds.Count > 0)
					{
						chapters[i].previousChapterId = previousChapterId;
						this.chapterIdToChapterConfig[previousChapterId].nextChapterId = chapters[i].id;
					}
					previousChapterId = chapters[i].id;
					this.orderedNormalChapterIds.Add(chapters[i].id);
				}
			}
			for (int j = 0; j < count; j++)
			{
				if (chapters[j].type == CyneTor.Enum.MissionTypeEnum.HARD)
				{
					if (this.orderedHardChapterIds.Count > 0)
					{
						chapters[j].previousChapterId = this.orderedNormalChapterIds[chapters[j].index];
					}
					this.orderedHardChapterIds.Add(chapters[j].id);
					// A hard chapter's index is its position among the normal chapters. A hard
					// chapter with index 0 sets hardChapterId on orderedNormalChapterIds[0], so
					// that index must be below the number of normal chapters.
					this.chapterIdToChapterConfig[this.orderedNormalChapterIds[chapters[j].index]].hardChapterId = chapters[j].id;
				}
			}
			count = missions.Count;
			for (int k = 0; k < count; k++)
			{
				// Missions are linked in list order, without sorting. A mission whose chapter
				// already has missions follows the last mission added to that chapter.
				int count2 = this.chapterIdToChapterConfig[missions[k].chapterId].missionsIds.Count;
				count2--;
				if (count2 >= 0)
				{
					uint key = this.chapterIdToChapterConfig[missions[k].chapterId].missionsIds[count2];
					this.missionIdToMissionConfig[key].nextMissionId = missions[k].missionId;
					missions[k].previousMissionId = this.missionIdToMissionConfig[key].missionId;
				}
				else if (this.chapterIdToChapterConfig[missions[k].chapterId].type == CyneTor.Enum.MissionTypeEnum.NORMAL && this.chapterIdToChapterConfig[missions[k].chapterId].previousChapterId != 0)
				{
					// The first mission of a normal chapter with a nonzero previousChapterId
					// follows the previous chapter's last mission, which must already be loaded.
					// Example: chapters 10 then 20, with missions m1 and m2 in 10 and m3 in 20,
					// give m2 a nextMissionId of m3 and m3 a previousMissionId of m2.
					uint previousChapterId2 = this.chapterIdToChapterConfig[missions[k].chapterId].previousChapterId;
					count2 = this.chapterIdToChapterConfig[previousChapterId2].missionsIds.Count;
					count2--;
					uint key2 = this.chapterIdToChapterConfig[previousChapterId2].missionsIds[count2];
					this.missionIdToMissionConfig[key2].nextMissionId = missions[k].missionId;
					missions[k].previousMissionId = this.missionIdToMissionConfig[key2].missionId;
				}
				// FillCollections does not clear its collections first, so calling it twice with
				// the same data throws on duplicate ids.
				this.missionIdToMissionConfig.Add(missions[k].missionId, missions[k]);
				this.chapterIdToChapterConfig[missions[k].chapterId].missionsIds.Add(missions[k].missionId);
				this.missionIdToChapterId.Add(missions[k].missionId, missions[k].chapterId);
			}
		}

		/// <summary>
		/// Clears the chapter and mission tables only; the ordered id lists and
		/// missionIdToChapterId are left as they are.
		/// </summary>
		public override void Destroy()
		{
			this.chapterIdToChapterConfig.Clear();
			this.missionIdToMissionConfig.Clear();
			base.state = ModelState.destroyed;
		}
	}
}
