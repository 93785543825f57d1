/*
 * Builds the player's derived state once, from synced player data and the loaded configs; the
 * state check makes later calls do nothing once initialization has finished. The steps run in this
 * order: item stock, soldier progressions and their computed stats, then level-up and item-cap
 * data from Player_Eco_Info. After that it sets unlock and completion defaults for campaign and
 * event missions. It then replays the saved objectives to unlock the missions that follow, and
 * finally sets default tactics, orders, soldier sorting, tutorials and audio preferences.
 */
using ZalroZa;
using Valmetec.Controller;
using RenleTia;
using Valmetec.Model;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Parser;
using CyneTor.Service;
using CyneTor.Type;
using System.Collections.Generic;

namespace CyneTor.Controller
{
	public class PlayerInitializationController : AbstractController
	{
		LoadAssetService _loadAssetService;
		ProgressionService _progressionService;
		SoldiersModel _soldiersModel;
		PlayerModel _playerModel;
		CampaignModel _campaignModel;
		ItemsModel _itemsModel;
		OrdersModel _ordersModel;
		EventModel _eventModel;
		SfxModel _sfxModel;

		public PlayerInitializationController()
		{
		}

		public override void CreationComplete()
		{
			_loadAssetService = this.GetService<LoadAssetService>();
			_progressionService = this.GetService<ProgressionService>();
			_soldiersModel = this.GetModel<SoldiersModel>();
			_playerModel = this.GetModel<PlayerModel>();
			_campaignModel = this.GetModel<CampaignModel>();
			_itemsModel = this.GetModel<ItemsModel>();
			_ordersModel = this.GetModel<OrdersModel>();
			_eventModel = this.GetModel<EventModel>();
			_sfxModel = this.GetModel<SfxModel>();
		}

		public override void Reset()
		{

		}

		public override void Execute()
		{
			if (_playerModel.state != ModelState.INITIALIZED)
			{
				_playerModel.itemStock.UpdateAfterSync(_itemsModel.itemIds, _itemsModel.itemTypeToItemIds);

				// Every non-NPC config gets a progression: a new one built from the config, or an
				// existing saved one marked as unlocked.
				foreach (SoldierConfig soldierConfig in _soldiersModel.soldierConfigs.Values)
				{
					if (soldierConfig.isNpc)
					{
						continue;
					}

					if (!_playerModel.soldierIdToSoldierProgression.ContainsKey(soldierConfig.id))
					{
						var soldierProgression = new SoldierProgression(soldierConfig);
						_playerModel.soldierIdToSoldierProgression.Add(soldierConfig.id, soldierProgression);
					}
					else
					{
						_playerModel.soldierIdToSoldierProgression[soldierConfig.id].unlocked = true;
					}
				}

				// The keys are copied into a list because removing from a dictionary while
				// enumerating it throws; this drops saved progressions that belong to NPC
				// soldiers, and a saved id with no config makes the indexer throw.
				var soldierIds = new System.Collections.Generic.List<uint>(_playerModel.soldierIdToSoldierProgression.Keys);
				for (int i = 0; i < soldierIds.Count; ++i)
				{
					if (_soldiersModel.soldierConfigs[soldierIds[i]].isNpc)
					{
						_playerModel.soldierIdToSoldierProgression.Remove(soldierIds[i]);
					}
				}

				foreach (SoldierProgression soldierProgression in _playerModel.soldierIdToSoldierProgression.Values)
				{
					SoldierConfig soldierConfig = _soldiersModel.GetSoldierConfigById(soldierProgression.soldierId);

					// Each soldier's stat starts as a new Stat built from the raw config stat, and
					// UpdateStat then applies the soldier's progression; equipping gear later
					// updates this stored object.
					var stat = new Stat(soldierConfig.rawStat);

					soldierProgression.UpdateStat(stat, soldierConfig);

					_playerModel.soldierIdToCalculatedStat[soldierProgression.soldierId] = stat;
				}

				UnityEngine.TextAsset playerEcoInfo = _loadAssetService.LoadTextAsset(AssetBundlesHelper.GAMEDATA_ASSETS, "JSON/Data/Player_Eco_Info");
				// Both parsers read the same Player_Eco_Info text, one for level thresholds and
				// rewards and one for per-level item caps.
				PlayerLevelDefineParser.Parse(playerEcoInfo.text, _playerModel.levelUpThresholds, _playerModel.levelUpRewardLootTableIds);
				PlayerItemCapParser.Parse(playerEcoInfo.text, _playerModel.itemIdToPlayerLevelCap);

				_playerModel.InitSorting();
				// All chapters and campaign missions start locked and chapter objective counts
				// start at zero, while saved daily completion counts are kept and only missing
				// ones default to 0.
				foreach (uint chapterId in _campaignModel.chapterIdToChapterConfig.Keys)
				{
					_playerModel.chapterIdToUnlockState[chapterId] = false;
					_playerModel.chapterIdToObjectivesCount[chapterId] = 0;
				}
				foreach (uint missionId in _campaignModel.missionIdToMissionConfig.Keys)
				{
					_playerModel.missionIdToUnlockState[missionId] = false;

					if (!_playerModel.missionIdToDailyCompletion.ContainsKey(missionId))
						_playerModel.missionIdToDailyCompletion[missionId] = 0;
				}

				//Unlock chapter 1 and mission 1.1
				ChapterConfig chapterConfig = _campaignModel.chapterIdToChapterConfig[_campaignModel.orderedNormalChapterIds[0]];
				// Needs at least one normal chapter, and that chapter needs at least one mission;
				// otherwise the list index throws.
				MissionConfig missionConfig = _campaignModel.missionIdToMissionConfig[chapterConfig.missionsIds[0]];
				_playerModel.chapterIdToUnlockState[chapterConfig.id] = true;
				_playerModel.missionIdToUnlockState[missionConfig.missionId] = true;

				// Event missions also start locked with default daily counters, and each event
				// with missions then has its first mission unlocked.
				foreach (uint eventId in _eventModel.idToEventConfig.Keys)
				{
					EventConfig eventConfig = _eventModel.idToEventConfig[eventId];
					for (int i = 0, count = eventConfig.missionIds.Count; i < count; ++i)
					{
						uint missionId = eventConfig.missionIds[i];
						_playerModel.missionIdToUnlockState[missionId] = false;

						if (!_playerModel.missionIdToDailyCompletion.ContainsKey(missionId))
							_playerModel.missionIdToDailyCompletion[missionId] = 0;

						if (!_playerModel.missionIdToDailyTry.ContainsKey(missionId))
							_playerModel.missionIdToDailyTry[missionId] = 0;
					}

					if (eventConfig.missionIds.Count > 0)
						_playerModel.missionIdToUnlockState[eventConfig.missionIds[0]] = true;
				}

				//Get saved progression
				foreach (KeyValuePair<uint, int> missionCompletion in _playerModel.missionIdToObjectives)
				{
					//Campaign
					if (_campaignModel.missionIdToMissionConfig.ContainsKey(missionCompletion.Key))
					{
						uint chapterId = _campaignModel.missionIdToChapterId[missionCompletion.Key];
						MissionConfig missionConfig2 = _campaignModel.missionIdToMissionConfig[missionCompletion.Key];
						// VICTORY, OBJECTIVE1 and OBJECTIVE2 each add one to the chapter count
						// when their bit is set, so a mission with all three flags adds 3.
						if ((missionCompletion.Value & (int)ObjectiveFlagEnum.VICTORY) != 0)
						{
							_playerModel.chapterIdToObjectivesCount[chapterId]++;

							MissionConfig nextMission = null;
							// A win unlocks the next mission and that mission's chapter only when
							// nextMissionId names a known mission.
							if (_campaignModel.missionIdToMissionConfig.ContainsKey(missionConfig2.nextMissionId))
							{
								nextMission = _campaignModel.missionIdToMissionConfig[missionConfig2.nextMissionId];
								_playerModel.missionIdToUnlockState[nextMission.missionId] = true;
								_playerModel.chapterIdToUnlockState[nextMission.chapterId] = true;
							}

							ChapterConfig currentChapter = null;
							if (_campaignModel.chapterIdToChapterConfig.ContainsKey(missionConfig2.chapterId))
							{
								currentChapter = _campaignModel.chapterIdToChapterConfig[missionConfig2.chapterId];
							}

							if (currentChapter.hardChapterId != 0)
							{
								// The hard chapter opens when this win ends its chapter (there is
								// no next mission, or the next one is in another chapter) and the
								// player level meets the hard chapter's requirement; its first
								// mission opens with it.
								if (nextMission == null || currentChapter.id != nextMission.chapterId)
								{
									if (_playerModel.playerLevel >= _campaignModel.chapterIdToChapterConfig[currentChapter.hardChapterId].levelRequired)
									{
										_playerModel.chapterIdToUnlockState[currentChapter.hardChapterId] = true;
										uint missionId = _campaignModel.chapterIdToChapterConfig[currentChapter.hardChapterId].missionsIds[0];
										_playerModel.missionIdToUnlockState[missionId] = true;
									}
								}
							}
						}
						if ((missionCompletion.Value & (int)ObjectiveFlagEnum.OBJECTIVE1) != 0)
						{
							_playerModel.chapterIdToObjectivesCount[chapterId]++;
						}
						if ((missionCompletion.Value & (int)ObjectiveFlagEnum.OBJECTIVE2) != 0)
						{
							_playerModel.chapterIdToObjectivesCount[chapterId]++;
						}
					}
					//Event
					else if (_eventModel.idToMissionConfig.ContainsKey(missionCompletion.Key))
					{
						EventMissionConfig eventMissionConfig = _eventModel.idToMissionConfig[missionCompletion.Key];

						if ((missionCompletion.Value & (int)ObjectiveFlagEnum.VICTORY) != 0)
						{
							EventConfig eventConfig = _eventModel.idToEventConfig[eventMissionConfig.eventId];
							// The position after the won mission gives the one to unlock: for
							// missions [10, 11, 12], a win on 11 unlocks 12, and a win on 12 gives
							// index 3, which unlocks nothing.
							int eventMissionIndex = eventConfig.missionIds.IndexOf(eventMissionConfig.missionId) + 1;
							if (eventMissionIndex < eventConfig.missionIds.Count)
							{
								EventMissionConfig nextMissionConfig = _eventModel.idToMissionConfig[eventConfig.missionIds[eventMissionIndex]];
								_playerModel.missionIdToUnlockState[nextMissionConfig.missionId] = true;
							}
						}
					}
				}

				// Every campaign and event mission gets an objectives entry, 0 when nothing is
				// saved, so later lookups find the key.
				foreach (MissionConfig mission in _campaignModel.missionIdToMissionConfig.Values)
				{
					if (!_playerModel.missionIdToObjectives.ContainsKey(mission.missionId))
					{
						_playerModel.missionIdToObjectives[mission.missionId] = 0;
					}
				}

				foreach (EventMissionConfig mission in _eventModel.idToMissionConfig.Values)
				{
					if (!_playerModel.missionIdToObjectives.ContainsKey(mission.missionId))
					{
						_playerModel.missionIdToObjectives[mission.missionId] = 0;
					}
				}

				// Saved tactics are kept; a mode only gets a new empty PlayerTactic when it has
				// none.
				if (!_playerModel.gameModeToPlayerTactic.ContainsKey(GameModeEnum.CAMPAIGN))
				{
					_playerModel.gameModeToPlayerTactic[GameModeEnum.CAMPAIGN] = new PlayerTactic();
				}
				if (!_playerModel.gameModeToPlayerTactic.ContainsKey(GameModeEnum.EVENT))
				{
					_playerModel.gameModeToPlayerTactic[GameModeEnum.EVENT] = new PlayerTactic();
				}

				foreach (OrderConfig orderConfig in _ordersModel.idToConfig.Values)
				{
					_playerModel.unlockdedOrderIds.Add(orderConfig.id);
				}

				// Runs after the unlock and objective maps are complete.
				_progressionService.UpdateCampaignCompletion();

				// The filter is reset and the list sorted with the current sorting type before
				// POWER becomes the sorting type; it is sorted again by POWER after
				// SortSoldierProgression.
				_playerModel.soldierCollectionFilterLayerIds = null;
				_playerModel.soldierCollectionFilterLock = false;
				FilterSoldierHelper.UpdatePlayerSoldiersSorting(null, ref _playerModel.sortedSoldierIds, false, _playerModel.soldierCollectionSortingType, _soldiersModel, _playerModel);
				_playerModel.soldierCollectionSortingType = SoldierSortingEnum.POWER;

				CheckSoldierUpgradeService checkSoldierUpgradeService = this.GetService<CheckSoldierUpgradeService>();
				// Computed after every progression and stat is in place.
				_playerModel.unlockableSoldierIds = checkSoldierUpgradeService.GetUnlockableSoldierIds();

				_playerModel.SortSoldierProgression();
				FilterSoldierHelper.UpdatePlayerSoldiersSorting(_playerModel.soldierCollectionFilterLayerIds, ref _playerModel.sortedSoldierIds, _playerModel.soldierCollectionFilterLock, SoldierSortingEnum.POWER, _soldiersModel, _playerModel);

				string tutoKeys = UnityEngine.PlayerPrefs.GetString("Tutorials", string.Empty);
				// Reads the comma-separated ids written by the tutorial save step, and any piece
				// that is not a valid uint is skipped.
				string[] tutoCompleted = tutoKeys.Split(',');
				for (int i = 0; i < tutoCompleted.Length; ++i)
				{
					uint tutoId;
					if (uint.TryParse(tutoCompleted[i], out tutoId))
					{
						_playerModel.tutorialsCompleted[tutoId] = true;
					}
				}

				TutorialService tutorialService = this.GetService<TutorialService>();
				tutorialService.ResetPrerequisiteTutorial();

				// Volumes default to 1 when no preference is saved.
				_sfxModel.InitPref(UnityEngine.PlayerPrefs.GetFloat("TCSF_MusicVolume", 1f), UnityEngine.PlayerPrefs.GetFloat("TCSF_SfxVolume", 1f));

				// Set only at the end, so until it is reached each Execute call runs the whole
				// setup again.
				_playerModel.state = ModelState.INITIALIZED;
			}
		}
	}
}
