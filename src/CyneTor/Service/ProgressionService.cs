/*
 * Tracks which unlockables the player and each soldier have reached and records new ones on
 * PlayerModel when progression signals fire. It also unlocks campaign chapters as the player
 * levels up and recounts campaign completion. ModelsReady takes a baseline of all current soldiers
 * and the player level before it binds the model signals, so the handlers always find their
 * per-soldier entries. Each player or soldier event records which metric changed, then checks
 * unlock configs against thresholds with one of the Check* predicates. Unlocks found for the
 * player are held in a list until SaveAndResetPlayerLastUnlockables stores them; soldier unlocks
 * are stored at once.
 */
using System.Collections.Generic;
using ZalroZa;
using RenleTia;
using Valmetec.Service;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Type;
using UnityEngine;

namespace CyneTor.Service
{
    public class ProgressionService : AbstractService
    {
        /// <summary>
        /// Used only to load the ability sprite in GetAbilityPassiveUnlockable.
        /// </summary>
        private LoadAssetService _loadAssetService;

        private PlayerModel _playerModel;
        private UnlockableModel _unlockableModel;
        private CampaignModel _campaignModel;

        /// <summary>
        /// Last metric that changed, set by each handler before it recomputes;
        /// GetUpgradeMetricTitle turns it into a label.
        /// </summary>
        private UpgradeMetricEnum _currentUpgradedMetric;
        /// <summary>
        /// Player level seen at the previous update, used for the log line and to seed
        /// lastPlayerLevel.
        /// </summary>
        private int _playerLastLevel;
        /// <summary>
        /// Player unlockables found since the last save; entries are unique because of the Contains
        /// check when they are added.
        /// </summary>
        private readonly List<UnlockableTypeEnum> _playerLastUnlockables = new List<UnlockableTypeEnum>();
        /// <summary>
        /// Per-soldier unlockables found by the latest recompute, readable through
        /// GetLastSoldierUnlockables.
        /// </summary>
        private readonly Dictionary<uint, List<UnlockableTypeEnum>> _soldierIdToLastUnlockables = new Dictionary<uint, List<UnlockableTypeEnum>>();
        private readonly Dictionary<uint, SoldierProgression> _soldierIdToLastProgression = new Dictionary<uint, SoldierProgression>();
        private readonly Dictionary<uint, Stat> _soldierIdToLastStat = new Dictionary<uint, Stat>();

        /// <summary>
        /// Only requests dependencies; any work that reads model data waits for ModelsReady.
        /// </summary>
        public override void Start()
        {
            updateMode = ServiceUpdateMode.NONE;

            _loadAssetService = GetService<LoadAssetService>();

            _playerModel = WaitModel<PlayerModel>();
            _campaignModel = WaitModel<CampaignModel>();
            _unlockableModel = WaitModel<UnlockableModel>();
        }

        /// <summary>
        /// Baselines must exist before the handlers are bound, because every soldier handler
        /// indexes the per-soldier dictionaries and would throw for an id that has none.
        /// </summary>
        public override void ModelsReady()
        {
            var size = _playerModel.allSoldiers.Count;
            for (var i = 0; i < size; i++)
            {
                InitializeSoldierProgressionTracking(_playerModel.allSoldiers[i].soldierId);
            }

            InitializePlayerProgressionTracking();

            _playerModel.soldierTrained.Bind(SoldierTrainedHandler);
            _playerModel.soldierRankUpgraded.Bind(SoldierRankUpgradedHandler);
            _playerModel.soldierModLevelUpgraded.Bind(SoldierModLevelUpgradedHandler);
            _playerModel.soldierUnlocked.Bind(SoldierUnlockedHandler);
            _playerModel.playerLevelChanged.Bind(PlayerLevelChangedHandler);
        }

        /// <summary>
        /// Unlocks the player already qualifies for at startup are stored right away, so they are
        /// not reported later as new.
        /// </summary>
        private void InitializePlayerProgressionTracking()
        {
            _playerLastLevel = _playerModel.playerLevel;

            ComputePlayerUnlockables();
            SaveAndResetPlayerLastUnlockables();
        }

        /// <summary>
        /// Creates the per-soldier entries and stores the unlocks the soldier already qualifies
        /// for; keepTrack false clears the list afterwards, so startup unlocks never show up as
        /// recent ones.
        /// </summary>
        private void InitializeSoldierProgressionTracking(uint soldierId)
        {
            var soldierProgression = _playerModel.soldierIdToSoldierProgression[soldierId];

            _soldierIdToLastUnlockables[soldierId] = new List<UnlockableTypeEnum>();
            _soldierIdToLastProgression[soldierId] = new SoldierProgression();
            SoldierProgression.Copy(soldierProgression, _soldierIdToLastProgression[soldierId]);
            _soldierIdToLastStat[soldierId] = new Stat(_playerModel.soldierIdToCalculatedStat[soldierId]);

            ComputeSoldierLastUnlockables(soldierProgression, false);
        }

        private void PlayerLevelChangedHandler(int playerLevel)
        {
            _currentUpgradedMetric = UpgradeMetricEnum.PLAYER_LEVEL;
            CheckForNewChapterAvailable();
            PlayerProgressionUpdatedHandler();
        }


        /// <summary>
        /// Unlocks at most one normal and at most one hard chapter per call. A chapter is skipped
        /// if it is already unlocked; a locked chapter whose level or completion test fails does
        /// not stop the scan. Example: the player is at level 6, chapter A is unlocked, and chapter
        /// B is locked with levelRequired 5 and IsChapterComplete true, so B and its first mission
        /// are unlocked and the loop stops. Every chapter that gets unlocked needs at least one
        /// mission id.
        /// </summary>
        private void CheckForNewChapterAvailable()
        {
            // Normal chapter check
            for (var i = 0; i < _campaignModel.orderedNormalChapterIds.Count; i++)
            {
                if (!_playerModel.chapterIdToUnlockState[_campaignModel.orderedNormalChapterIds[i]])
                {
                    var availableChapterByLevel = _playerModel.playerLevel >= _campaignModel.chapterIdToChapterConfig[_campaignModel.orderedNormalChapterIds[i]].levelRequired;

                    if (availableChapterByLevel && _playerModel.IsChapterComplete(_campaignModel.chapterIdToChapterConfig[_campaignModel.orderedNormalChapterIds[i]]))
                    {
                        _playerModel.chapterIdToUnlockState[_campaignModel.orderedNormalChapterIds[i]] = true;
                        _playerModel.missionIdToUnlockState[_campaignModel.chapterIdToChapterConfig[_campaignModel.orderedNormalChapterIds[i]].missionsIds[0]] = true;
                        break;
                    }
                }
            }

            // Hard chapter check
            for (var i = 0; i < _campaignModel.orderedHardChapterIds.Count; i++)
            {
                if (!_playerModel.chapterIdToUnlockState[_campaignModel.orderedHardChapterIds[i]])
                {
                    var availableChapterByLevel = _playerModel.playerLevel >= _campaignModel.chapterIdToChapterConfig[_campaignModel.orderedHardChapterIds[i]].levelRequired;

                    if (availableChapterByLevel && _playerModel.IsChapterComplete(_campaignModel.chapterIdToChapterConfig[_campaignModel.orderedHardChapterIds[i]]))
                    {
                        _playerModel.chapterIdToUnlockState[_campaignModel.orderedHardChapterIds[i]] = true;
                        _playerModel.missionIdToUnlockState[_campaignModel.chapterIdToChapterConfig[_campaignModel.orderedHardChapterIds[i]].missionsIds[0]] = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// lastPlayerLevel is written only while it is 0, so it keeps the level from before the
        /// first change it sees.
        /// </summary>
        private void PlayerProgressionUpdatedHandler()
        {
            ComputePlayerUnlockables();
            Debug.Log("Update player level from " + _playerLastLevel + " to " + _playerModel.playerLevel);

            if(_playerModel.lastPlayerLevel == 0)
            {
                _playerModel.lastPlayerLevel = _playerLastLevel;
            }

            _playerLastLevel = _playerModel.playerLevel;
        }

        private void ComputePlayerUnlockables()
        {
            ComputePlayerLastUnlockablesByMetric(UpgradeMetricEnum.PLAYER_LEVEL, CheckPlayerLevel);
        }

        /// <summary>
        /// Public so callers can save the pending unlocks after they have read them through
        /// GetLastPlayerUnlockables; the Clear also runs when the list is empty.
        /// </summary>
        public void SaveAndResetPlayerLastUnlockables()
        {
            if (_playerLastUnlockables.Count > 0)
            {
                _playerModel.AddPlayerUnlockables(_playerLastUnlockables);
            }

            _playerLastUnlockables.Clear();
        }

        /// <summary>
        /// Does nothing when no config exists for the metric. A config is added only if the player
        /// lacks it, the predicate passes for its threshold value and it is not already pending.
        /// Example: level 4 with thresholds 3 and 5 adds only the first type.
        /// </summary>
        private void ComputePlayerLastUnlockablesByMetric(UpgradeMetricEnum metric, System.Func<int, bool> hasUnlock)
        {
            if (_unlockableModel.upgradeMetricToUnlockableConfigs.ContainsKey(metric))
            {
                var unlockables = _unlockableModel.upgradeMetricToUnlockableConfigs[metric];
                int size = unlockables.Count;
                for (var i = 0; i < size; i++)
                {
                    if (!_playerModel.HasPlayerUnlockable(unlockables[i].type) && hasUnlock(unlockables[i].value) && !_playerLastUnlockables.Contains(unlockables[i].type))
                    {
                        _playerLastUnlockables.Add(unlockables[i].type);
                    }
                }
            }
        }

        /// <summary>
        /// A soldier unlocked later gets the same baseline as one that existed at startup; it is
        /// not treated as a progression event.
        /// </summary>
        private void SoldierUnlockedHandler(uint soldierId)
        {
            InitializeSoldierProgressionTracking(soldierId);
        }

        private void SoldierTrainedHandler(uint soldierId)
        {
            _currentUpgradedMetric = UpgradeMetricEnum.SOLDIER_LEVEL;
            SoldierProgressionUpdatedHandler(soldierId);
        }

        private void SoldierRankUpgradedHandler(uint soldierId)
        {
            _currentUpgradedMetric = UpgradeMetricEnum.SOLDIER_RANK;
            SoldierProgressionUpdatedHandler(soldierId);
        }

        private void SoldierModLevelUpgradedHandler(uint soldierId)
        {
            _currentUpgradedMetric = UpgradeMetricEnum.SOLDIER_GRADE;
            SoldierProgressionUpdatedHandler(soldierId);
        }

        /// <summary>
        /// Throws if the soldier has no progression entry.
        /// </summary>
        private void SoldierProgressionUpdatedHandler(uint soldierId)
        {
            var soldierProgression = _playerModel.soldierIdToSoldierProgression[soldierId];

            ComputeSoldierLastUnlockables(soldierProgression);
        }

        /// <summary>
        /// The list is cleared first, so it holds only the result of this recompute. The three
        /// metrics are checked in a fixed order: level, rank, then grade.
        /// </summary>
        private void ComputeSoldierLastUnlockables(SoldierProgression soldierProgression, bool keepTrack = true)
        {
            _soldierIdToLastUnlockables[soldierProgression.soldierId].Clear();

            ComputeSoldierLastUnlockablesByMetric(UpgradeMetricEnum.SOLDIER_LEVEL, soldierProgression, CheckSoldierLevel);
            ComputeSoldierLastUnlockablesByMetric(UpgradeMetricEnum.SOLDIER_RANK, soldierProgression, CheckSoldierRank);
            ComputeSoldierLastUnlockablesByMetric(UpgradeMetricEnum.SOLDIER_GRADE, soldierProgression, CheckSoldierGrade);

            var unlockablesCount = _soldierIdToLastUnlockables[soldierProgression.soldierId].Count;
            if (unlockablesCount > 0)
            {
                _playerModel.AddSoldierUnlockables(_soldierIdToLastUnlockables[soldierProgression.soldierId], soldierProgression.soldierId);
            }

            if(!keepTrack)
            {
                _soldierIdToLastUnlockables[soldierProgression.soldierId].Clear();
            }
        }

        /// <summary>
        /// Unlike the player version, this does not check the pending list before adding; it relies
        /// on the Clear at the start of ComputeSoldierLastUnlockables.
        /// </summary>
        private void ComputeSoldierLastUnlockablesByMetric(UpgradeMetricEnum metric, SoldierProgression soldierProgression, System.Func<SoldierProgression, int, bool> hasUnlock)
        {
            if (_unlockableModel.upgradeMetricToUnlockableConfigs.ContainsKey(metric))
            {
                var unlockables = _unlockableModel.upgradeMetricToUnlockableConfigs[metric];
                int size = unlockables.Count;
                for (var i = 0; i < size; i++)
                {
                    if (!_playerModel.HasSoldierUnlockable(unlockables[i].type, soldierProgression.soldierId) && hasUnlock(soldierProgression, unlockables[i].value))
                    {
                        _soldierIdToLastUnlockables[soldierProgression.soldierId].Add(unlockables[i].type);
                    }
                }
            }
        }

        /// <summary>
        /// Recounts all six campaign counters from scratch, then raises campaignCompletionUpdated.
        /// Chapters of any type other than NORMAL or HARD are ignored. The counters are passed by
        /// ref, so they must be fields of PlayerModel and not properties.
        /// </summary>
        public void UpdateCampaignCompletion()
        {
            _playerModel.normalMissionCompletedCpt = 0;
            _playerModel.hardMissionTotalCpt = 0;
            _playerModel.hardObjectiveCompletedCpt = 0;
            _playerModel.hardMissionCompletedCpt = 0;
            _playerModel.normalMissionTotalCpt = 0;
            _playerModel.normalObjectiveCompletedCpt = 0;

            foreach (var chapterConfig in _campaignModel.chapterIdToChapterConfig.Values)
            {
                if(chapterConfig.type == MissionTypeEnum.NORMAL)
                {
                    ComputeMissionCounts(chapterConfig.missionsIds, ref _playerModel.normalMissionCompletedCpt);
                    _playerModel.normalMissionTotalCpt += chapterConfig.missionsIds.Count;
                    // Throws if chapterIdToObjectivesCount has no entry for a chapter of a counted
                    // type.
                    _playerModel.normalObjectiveCompletedCpt += _playerModel.chapterIdToObjectivesCount[chapterConfig.id];
                }
                else if (chapterConfig.type == MissionTypeEnum.HARD)
                {
                    ComputeMissionCounts(chapterConfig.missionsIds, ref _playerModel.hardMissionCompletedCpt);
                    _playerModel.hardMissionTotalCpt += chapterConfig.missionsIds.Count;
                    _playerModel.hardObjectiveCompletedCpt += _playerModel.chapterIdToObjectivesCount[chapterConfig.id];
                }
            }

            _playerModel.campaignCompletionUpdated.Execute();
        }

        /// <summary>
        /// Adds to the caller's counter without resetting it, which lets chapters add into one
        /// total. A mission counts when bit 0 of its objectives value is set: 5 (101) counts and 6
        /// (110) does not.
        /// </summary>
        public void ComputeMissionCounts(List<uint> missionIds, ref int missionCompletedCount)
        {
            int rows = missionIds.Count;
            for (var j = 0; j < rows; j++)
            {
                var missionUnlocked = (_playerModel.missionIdToObjectives[missionIds[j]] & 1) != 0;
                if (missionUnlocked)
                {
                    missionCompletedCount++;
                }
            }
        }

        /// <summary>
        /// Reads the ability at index 1, so the config needs at least two abilities. The "as
        /// Sprite" cast gives null if the loaded asset is not a Sprite.
        /// </summary>
        private Unlockable GetAbilityPassiveUnlockable(SoldierConfig soldierConfig)
        {
            return new Unlockable(soldierConfig.abilityConfigs[1].name, soldierConfig.abilityConfigs[1].name + "unlock description", _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, soldierConfig.abilityConfigs[1].spritePath, AssetType.SPRITE) as Sprite);
        }

        private Unlockable GetAbilityLeaderUnlockable(SoldierConfig soldierConfig)
        {
            return new Unlockable("Leader", "#unlock description");
        }

        private Unlockable GetTraitUnlockable(SoldierConfig soldierConfig)
        {
            return new Unlockable("Trait", "#unlock description");
        }

        /// <summary>
        /// Example: SOLDIER_RANK becomes "SOLDIER RANK UP".
        /// </summary>
        private string GetUpgradeMetricTitle()
        {
            return _currentUpgradedMetric.ToString().Replace("_", " ") + " UP";
        }


        /// <summary>
        /// Every threshold check passes when the current value is at least the configured value.
        /// </summary>
        private bool CheckPlayerLevel(int value)
        {
            return _playerModel.playerLevel >= value;
        }

        private bool CheckSoldierLevel(SoldierProgression soldier, int value)
        {
            return soldier.soldierLevel >= value;
        }

        private bool CheckSoldierRank(SoldierProgression soldier, int value)
        {
            return soldier.rank >= value;
        }

        private bool CheckSoldierGrade(SoldierProgression soldier, int value)
        {
            // The grade metric compares against gearLevel.
            return soldier.gearLevel >= value;
        }

        /// <summary>
        /// Throws if the type has no config.
        /// </summary>
        public int GetUnlockValue(UnlockableTypeEnum type)
        {
            return _unlockableModel.unlockableTypeToUnlockableConfigs[type].value;
        }

        /// <summary>
        /// Returns the live list, so later recomputes and SaveAndResetPlayerLastUnlockables change
        /// what the caller holds.
        /// </summary>
        public List<UnlockableTypeEnum> GetLastPlayerUnlockables()
        {
            return _playerLastUnlockables;
        }

        public List<UnlockableTypeEnum> GetLastSoldierUnlockables(uint soldierId)
        {
            return _soldierIdToLastUnlockables[soldierId];
        }

        public override void Update()
        {
        }

        public override void Destroy()
        {

        }
    }
}
