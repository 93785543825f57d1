/*
 * Holds one player's synced state and the views the UI builds from it. Members marked SyncProperty
 * carry the persisted data: identity, xp and level, item stock, soldier progressions, per-mode
 * tactics, and campaign and daily counters. Plain fields hold sorting, filtering, tutorial and
 * chapter state. Item, order, objective and unlockable updates change the dictionaries in place
 * and then fire the matching Signal with the new value. Soldier ordering needs InitSorting first,
 * because it builds the lists that SortSoldierProgression reorders. Campaign and event progression
 * both record objective bits in _missionIdToObjectives.
 */
using System;
using System.Collections.Generic;
using Valmetec.Model;
using Signal;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Type;
using Valmetec.Network;

namespace CyneTor.Model
{
    [SyncModel(name = "player")]
    public class PlayerModel: AbstractStateModel {
        public static readonly int ORDER_MAX_COUNT = 2;
        public static readonly int SOLDIER_MAX_COUNT = 5;
        public static readonly int SOLDIER_MIN_COUNT = 3;
        public static readonly int PLAYER_MAX_LEVEL = 15;

        public static readonly string GAME_STARTED_PARAM = "GameStarted";
        public static readonly string OWNED_SOLDIER_PARAM = "OwnedSoldier";
        public static readonly string CURRENT_SOLDIERS_PARAM = "CurrentSoldiers";
        public static readonly string CURRENT_ORDERS_PARAM = "CurrentOrders";
        public static readonly string CURRENCY_PARAM = "Currency";
        public static readonly string PROGRESSION_PARAM = "Progression";
        public static readonly string SOLDIER_LEVELS_PARAM = "SoldierLevels";

        /// <summary>
        /// Comparison shape shared by the power and weapon-rarity orderings, so SortSoldiersIds can
        /// take either one.
        /// </summary>
        private delegate int SoldierProgressionSorting(SoldierProgression s1, SoldierProgression s2);

        public bool gameStarted;

        Signal<uint> _preselectedMissionIdChanged = new Signal<uint>();

        uint _preselectedMissionId;

        public Signal<uint> preselectedMissionIdChanged {
            get { return _preselectedMissionIdChanged; }
        }

        /// <summary>
        /// The setter fires preselectedMissionIdChanged with the new id on every assignment, even
        /// when the value is unchanged.
        /// </summary>
        public uint preselectedMissionId {
            get { return _preselectedMissionId; }
            set {
                _preselectedMissionId = value;
                _preselectedMissionIdChanged.Execute(value);
            }
        }

        [SyncProperty]
        public string id { get; set; }

        [SyncProperty]
        public int playerXp { get; set; }
        [SyncProperty]
        public int playerLevel { get; set; }
        ItemStock _itemStock = new ItemStock();

        /// <summary>
        /// itemIdToQuantity forwards to whichever ItemStock is current, so replacing the stock here
        /// also changes what that synced property reads and writes.
        /// </summary>
        public ItemStock itemStock {
            get { return _itemStock; }
            set { _itemStock = value;}
        }
        /// <summary>
        /// This is a synced view onto the stock's own dictionary. Assigning it replaces the
        /// dictionary inside _itemStock rather than merging into it.
        /// </summary>
        [SyncProperty]
        public Dictionary<uint,int> itemIdToQuantity {
            get { return _itemStock.itemIdToQuantity; }
            set { _itemStock.itemIdToQuantity = value;}
        }
        private Dictionary<uint, bool> _soldierIdToTrainable;

        public Dictionary<uint, bool> soldierIdToTrainable{
            get { return _soldierIdToTrainable; }
            set { _soldierIdToTrainable = value; }
        }

        [SyncProperty]
        public string username { get; set;}
        [SyncProperty]
        public string hashtag { get; set;}

        /// <summary>
        /// Joins the two synced fields with a space and a hash: username "abc" with hashtag "42"
        /// gives "abc #42".
        /// </summary>
        public string playerUniqueName { get {return username + " #" + hashtag;} }

        //Key soldier id ; value SoldierProgression
        Dictionary<uint, SoldierProgression> _soldierIdToSoldierProgression = new Dictionary<uint, SoldierProgression>();
        [SyncProperty]
        public Dictionary<uint, SoldierProgression> soldierIdToSoldierProgression {
            get { return _soldierIdToSoldierProgression; }
            set { _soldierIdToSoldierProgression = value; }
        }
        public Dictionary<uint, Stat> soldierIdToCalculatedStat = new Dictionary<uint, Stat> ();

        public uint selectedSoldierId;
        public bool selectUnlockSoldier;

        /// <summary>
        /// Both lists are null until InitSorting runs. They share the SoldierProgression instances
        /// held in the synced dictionary, and every sort reorders them in place.
        /// </summary>
        public List<SoldierProgression> unlockedSoldiers;
        public List<SoldierProgression> allSoldiers;

        public bool soldierCollectionFilterLock = true;
        public SoldierSortingEnum soldierCollectionSortingType = SoldierSortingEnum.BY_POWER;

        public bool soldierPickTeamFilterLock = true;
        public SoldierSortingEnum soldierPickTeamSortingType = SoldierSortingEnum.BY_POWER;

        public List<int> levelUpThresholds = new List<int>();
        public List<uint> levelUpRewardLootTableIds = new List<uint>();
        public Dictionary<uint, List<int>> itemIdToPlayerLevelCap = new Dictionary<uint, List<int>>();

        public List<uint> unlockableSoldierIds = new List<uint>();
        public List<uint> newUnlockableSoldierIds = new List<uint>();

        /// <summary>
        /// SortSoldiersIds clears and refills these id lists instead of replacing them. Any
        /// reference kept to one, such as sortedSoldierIds after InitSorting, therefore stays
        /// current after a re-sort.
        /// </summary>
        public List<uint> unlockedSoldiersIdsSortByPower = new List<uint>();
        public List<uint> allSoldiersIdsSortByPower = new List<uint>();

        public List<uint> unlockSoldiersIdsSortByWeaponRarity = new List<uint>();
        public List<uint> allSoldiersIdsSortByWeaponRarity = new List<uint>();

        public List<uint> pickTeamSortedSoldierIds = new List<uint>();
        public List<uint> sortedSoldierIds = new List<uint>();
        public Signal.Signal soldierIdsSorted = new Signal.Signal();
        public List<uint> soldierCollectionFilterLayerIds = new List<uint>();
        public List<uint> soldierPickTeamFilterLayerIds = new List<uint>();

        public GameModeEnum selectedGameModeEnum = GameModeEnum.CAMPAIGN;

        private Dictionary<GameModeEnum, PlayerTactic> _gameModeToPlayerTactic = new Dictionary<GameModeEnum, PlayerTactic>();
        [SyncProperty]
        public Dictionary<GameModeEnum, PlayerTactic> gameModeToPlayerTactic {
            get { return _gameModeToPlayerTactic; }
            set { _gameModeToPlayerTactic = value; }
        }
        /// <summary>
        /// int.MinValue marks "not yet loaded", so the first assignment never fires
        /// dailyObjectiveCompleted. After that, only an increase fires it: stored 2 then set 3
        /// fires, while setting 3 again or setting 1 does not.
        /// </summary>
        private int _completedObjectiveQuantity = int.MinValue;
        [SyncProperty]
        public int completedObjectiveQuantity {
            get { return _completedObjectiveQuantity; }
            set
            {
                if (_completedObjectiveQuantity >= 0
                    && value > _completedObjectiveQuantity)
                {
                    _dailyObjectiveCompleted.Execute();
                } 
                    
                _completedObjectiveQuantity = value;
            }
        }
        private Dictionary<uint, int> _itemIdToRefillSecondSpent = new Dictionary<uint, int>();
        [SyncProperty]
        public Dictionary<uint, int> itemIdToRefillSecondSpent {
            get { return _itemIdToRefillSecondSpent; }
            set { _itemIdToRefillSecondSpent = value; }
        }
        public int simulatedMissionCount = int.MinValue;
        public uint simulatedMissionId;

        public int normalObjectiveCompletedCpt;
        public int normalMissionCompletedCpt;
        public int normalMissionTotalCpt;

        public int hardObjectiveCompletedCpt;
        public int hardMissionCompletedCpt;
        public int hardMissionTotalCpt;

        public bool playerHasLeveledUp;
        public int lastPlayerLevel;

        public TutorialConfig currentTutorial;
        public int currentTutorialStep;

        public List<uint> availableTutorials = new List<uint>();
        Dictionary<uint, bool> _tutorialsCompleted = new Dictionary<uint, bool>();
        public Dictionary<uint, bool> tutorialsCompleted
        {
            get { return _tutorialsCompleted; }
            set { _tutorialsCompleted = value; }
        }

        Dictionary<uint, int> _chapterIdToObjectivesCount = new Dictionary<uint, int>();
        public Dictionary<uint, int> chapterIdToObjectivesCount
        {
            get { return _chapterIdToObjectivesCount; }
            set { _chapterIdToObjectivesCount = value; }
        }
        Signal<uint, int> _chapterObjectivesCountChanged = new Signal<uint, int>();
        public Signal<uint, int> chapterObjectivesCountChanged {
            get { return _chapterObjectivesCountChanged; }
        }
        Dictionary<uint, bool> _chapterIdToUnlockState = new Dictionary<uint, bool>();
        public Dictionary<uint, bool> chapterIdToUnlockState
        {
            get { return _chapterIdToUnlockState;}
            set { _chapterIdToUnlockState = value; }
        }
        List<uint> _chapterIdRewarded = new List<uint>();
        [SyncProperty]
        public List<uint> chapterIdRewarded
        {
            get { return _chapterIdRewarded; }
            set { _chapterIdRewarded = value; }
        }
        Dictionary<uint, int> _missionIdToDailyCompletion = new Dictionary<uint, int>();
        [SyncProperty]
        public Dictionary<uint, int> missionIdToDailyCompletion
        {
            get { return _missionIdToDailyCompletion; }
            set { _missionIdToDailyCompletion = value; }
        }
        Signal<uint, int> _missionDailyCompletionChanged = new Signal<uint, int>();
        public Signal<uint, int> missionDailyCompletionChanged {
            get { return _missionDailyCompletionChanged; }
        }

        Dictionary<uint, int> _missionIdToDailyTry = new Dictionary<uint, int>();

        [SyncProperty]
        public Dictionary<uint, int> missionIdToDailyTry
        {
            get { return _missionIdToDailyTry; }
            set { _missionIdToDailyTry = value; }
        }

        Dictionary<uint, int> _missionIdToObjectives = new Dictionary<uint, int>();
        [SyncProperty]
        public Dictionary<uint, int> missionIdToObjectives
        {
            get { return _missionIdToObjectives; }
            set { _missionIdToObjectives = value; }
        }
        Signal<uint, int> _missionObjectivesChanged = new Signal<uint, int>();
        public Signal<uint, int> missionObjectivesChanged {
            get { return _missionObjectivesChanged; }
        }
        Dictionary<uint, bool> _missionIdToUnlockState = new Dictionary<uint, bool>();
        public Dictionary<uint, bool> missionIdToUnlockState
        {
            get { return _missionIdToUnlockState; }
            set { _missionIdToUnlockState = value; }
        }

        Signal.Signal _campaignCompletionUpdated = new Signal.Signal();
        public Signal.Signal campaignCompletionUpdated {
            get { return _campaignCompletionUpdated; }
        }

        Signal.Signal _simulateMissionEnded = new Signal.Signal();
        public Signal.Signal simulateMissionEnded {
            get { return _simulateMissionEnded; }
        }

        //unlockable orders
        List<uint> _unlockedOrderIds = new List<uint>();
        public List<uint> unlockdedOrderIds {
            get { return _unlockedOrderIds; }
            set { _unlockedOrderIds = value; }
        }

        Signal<GameModeEnum, List<uint>> _selectedSoldiersChanged = new Signal<GameModeEnum, List<uint>>();
        public Signal<GameModeEnum, List<uint>> selectedSoldiersChanged {
            get { return _selectedSoldiersChanged; }
        }

        Signal<GameModeEnum, uint> _selectedLeaderIdChanged = new Signal<GameModeEnum, uint>();
        public Signal<GameModeEnum, uint> selectedLeaderIdChanged {
            get { return _selectedLeaderIdChanged; }
        }

        Signal<uint> _soldierUnlocked = new Signal<uint>();
        public Signal<uint> soldierUnlocked {
            get { return _soldierUnlocked; }
        }

        Signal<uint> _soldierTrained = new Signal<uint>();
        public Signal<uint> soldierTrained {
            get { return _soldierTrained; }
        }

        Signal<uint> _soldierUpgraded = new Signal<uint>();
        public Signal<uint> soldierUpgraded {
            get { return _soldierUpgraded; }
        }

        Signal<uint> _soldierRankUpgraded = new Signal<uint>();
        public Signal<uint> soldierRankUpgraded {
            get { return _soldierRankUpgraded; }
        }

        Signal<uint> _soldierModEquipped = new Signal<uint>();
        public Signal<uint> soldierModEquipped {
            get { return _soldierModEquipped; }
        }

        Signal<uint> _soldierModLevelUpgraded = new Signal<uint>();
        public Signal<uint> soldierModLevelUpgraded {
            get { return _soldierModLevelUpgraded; }
        }

        Signal<uint> _soldierWeaponChanged = new Signal<uint>();
        public Signal<uint> soldierWeaponChanged {
            get { return _soldierWeaponChanged; }
        }

        Signal<GameModeEnum, uint[]> _selectedOrdersChanged = new Signal<GameModeEnum, uint[]>();
        public Signal<GameModeEnum, uint[]> selectedOrdersChanged {
            get { return _selectedOrdersChanged; }
        }

        Signal<uint, float> _itemQuantitiesChanged = new Signal<uint, float>();
        public Signal<uint, float> itemQuantitiesChanged {
            get { return _itemQuantitiesChanged; }
        }

        Signal<List<UnlockableTypeEnum>> _playerUnlockablesReached = new Signal<List<UnlockableTypeEnum>>();
        public Signal<List<UnlockableTypeEnum>> playerUnlockablesReached {
            get { return _playerUnlockablesReached; }
        }

        Signal<uint, List<UnlockableTypeEnum>> _soldierUnlockablesReached = new Signal<uint, List<UnlockableTypeEnum>>();
        public Signal<uint, List<UnlockableTypeEnum>> soldierUnlockablesReached {
            get { return _soldierUnlockablesReached; }
        }

        Signal<uint> _currentSoldierChanged = new Signal<uint>();
        public Signal<uint> currentSoldierChanged {
            get { return _currentSoldierChanged; }
        }

        Signal<uint> _trainingInfoUpdated = new Signal<uint>();
        public Signal<uint> trainingInfoUpdated {
            get { return _trainingInfoUpdated; }
        }

        Dictionary<uint, TrainingSolution> _soldierIdToTrainingSolution = new Dictionary<uint, TrainingSolution> ();
        public Dictionary<uint, TrainingSolution> soldierIdToTrainingSolution {
            get { return _soldierIdToTrainingSolution; }
        }

        Signal.Signal _trainableInfoUpdated = new Signal.Signal ();
        public Signal.Signal trainableInfoUpdated {
            get { return _trainableInfoUpdated; }
        }

        Signal<uint> _soldierAvailable = new Signal<uint>();
        public Signal<uint> soldierAvailable {
            get { return _soldierAvailable; }
        }

        Signal.Signal _dailyObjectiveCompleted = new Signal.Signal();
        public Signal.Signal dailyObjectiveCompleted {
            get { return _dailyObjectiveCompleted; }
        }

        Signal<uint> _dailyObjectiveClaimed = new Signal<uint>();
        public Signal<uint> dailyObjectiveClaimed {
            get { return _dailyObjectiveClaimed; }
        }

        Signal<uint> _chapterRewardClaim = new Signal<uint>();
        public Signal<uint> chapterRewardClaim {
            get { return _chapterRewardClaim; }
        }

        public bool playMissionProgressionAnimation;

        Signal<int> _playerLevelChanged = new Signal<int>();
        public Signal<int> playerLevelChanged {
            get { return _playerLevelChanged; }
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException when the id has no progression entry.
        /// </summary>
        public bool HasSoldier(uint soldierId) {
            return _soldierIdToSoldierProgression[soldierId].unlocked;
        }

        /// <summary>
        /// Returns the tactic's own list, not a copy, so a caller's edits change the stored troop.
        /// A game mode with no tactic throws KeyNotFoundException.
        /// </summary>
        public List<uint> GetTroopByGameMode(GameModeEnum gameMode) {
            return _gameModeToPlayerTactic[gameMode].selectedSoldierIds;
        }

        public uint[] GetSelectedOrderIdsByGameMode(GameModeEnum gameMode) {
            return _gameModeToPlayerTactic[gameMode].selectedOrderIds;
        }

        /// <summary>
        /// orderNumber indexes straight into the stored array, so it must lie inside its bounds.
        /// Listeners receive that same array, already holding the new value.
        /// </summary>
        public void SetSelectedOrderIdsByGameMode(GameModeEnum gameMode, int orderNumber, uint orderSelected) {
            _gameModeToPlayerTactic[gameMode].selectedOrderIds[orderNumber] = orderSelected;
            _selectedOrdersChanged.Execute (gameMode, _gameModeToPlayerTactic [gameMode].selectedOrderIds);
        }

        /// <summary>
        /// Rebuilds both lists from the progression dictionary; every soldier goes into allSoldiers
        /// and only unlocked ones into unlockedSoldiers. It then sorts and points sortedSoldierIds
        /// at the power-ordered list of all soldiers by reference.
        /// </summary>
        public void InitSorting() {
            unlockedSoldiers = new List<SoldierProgression>();
            allSoldiers = new List<SoldierProgression>();
            foreach (SoldierProgression progression in _soldierIdToSoldierProgression.Values) {
                allSoldiers.Add(progression);
                if (progression.unlocked) {
                    unlockedSoldiers.Add(progression);
                }
            }
            SortSoldierProgression();
            sortedSoldierIds = allSoldiersIdsSortByPower;
        }

        /// <summary>
        /// Each call sorts the shared lists in place, so allSoldiers and unlockedSoldiers end in
        /// weapon-rarity order and only the id lists keep the power order. allSoldiers and
        /// unlockedSoldiers must already exist, which means InitSorting has run.
        /// </summary>
        public void SortSoldierProgression() {
            SortSoldiersIds(allSoldiers, SortSoldierProgressionByPower, allSoldiersIdsSortByPower);
            SortSoldiersIds(unlockedSoldiers, SortSoldierProgressionByPower, unlockedSoldiersIdsSortByPower);

            SortSoldiersIds(allSoldiers, SortSoldierProgressionByWeaponRarity, allSoldiersIdsSortByWeaponRarity);
            SortSoldiersIds(unlockedSoldiers, SortSoldierProgressionByWeaponRarity, unlockSoldiersIdsSortByWeaponRarity);
        }

        /// <summary>
        /// Sorts the caller's list in place, then copies its soldier ids into ids in that order.
        /// List.Sort is unstable, so soldiers that compare equal may swap places between calls.
        /// </summary>
        void SortSoldiersIds(List<SoldierProgression> soldiers, SoldierProgressionSorting sorting, List<uint> ids) {
            soldiers.Sort(delegate (SoldierProgression s1, SoldierProgression s2) {
                return sorting(s1, s2);
            });
            ids.Clear();
            for (int i = 0, count = soldiers.Count; i < count; i++) {
                ids.Add(soldiers[i].soldierId);
            }
        }

        /// <summary>
        /// Result order: locked soldiers found in unlockableSoldierIds come first, then unlocked
        /// soldiers, then locked soldiers not in that list. Within each group, higher power comes
        /// first. bool.CompareTo puts false before true, so a negative unlockComparison means s1 is
        /// locked and s2 is unlocked.
        /// </summary>
        int SortSoldierProgressionByPower(SoldierProgression s1, SoldierProgression s2) {
            int unlockComparison = s1.unlocked.CompareTo(s2.unlocked);
            if (unlockComparison < 0) {
                return unlockableSoldierIds.Contains(s1.soldierId) ? -1 : 1;
            }
            if (unlockComparison > 0) {
                return unlockableSoldierIds.Contains(s2.soldierId) ? 1 : -1;
            }

            // Both soldiers are locked at this point (equal unlock state, s1 locked), so the one
            // found in unlockableSoldierIds goes ahead of the other.
            if (!s1.unlocked && unlockableSoldierIds.Contains(s1.soldierId) != unlockableSoldierIds.Contains(s2.soldierId)) {
                return unlockableSoldierIds.Contains(s1.soldierId) ? -1 : 1;
            }

            // The comparison is negated to give descending power: power 50 sorts before power 30.
            return -s1.power.CompareTo(s2.power);
        }

        int SortSoldierProgressionByWeaponRarity(SoldierProgression s1, SoldierProgression s2) {
            return -(s1.selectedWeaponIndex - s1.soldierId).CompareTo(s2.selectedWeaponIndex - s2.soldierId);
        }

        /// <summary>
        /// Zero or negative costs always pass. Otherwise the stock must cover the amount exactly or
        /// better: quantity 5 affords 5 but not 5.5.
        /// </summary>
        public bool CanAfford(uint itemId, float amount)
        {
            if (amount <= 0)
                return true;

            return itemStock.GetQuantity(itemId) - amount >= 0;
        }

        public void AddItems(uint itemId, int amount)
        {
            // The signal carries the resulting total, not the delta, widened to float.
            _itemStock.AddItem(itemId, amount);
            _itemQuantitiesChanged.Execute(itemId, _itemStock.GetQuantity(itemId));
        }

        public void RemoveItems(uint itemId, int amount)
        {
            _itemStock.RemoveItem(itemId, amount);
            _itemQuantitiesChanged.Execute(itemId, _itemStock.GetQuantity(itemId));
        }

        /// <summary>
        /// Entries with the player experience id are skipped here; xp reaches the model through
        /// GainXp instead.
        /// </summary>
        public void GainRewards(Dictionary<uint, int> itemRewardedIdToQuantity) {
            foreach (KeyValuePair<uint, int> itemIdAndQuantity in itemRewardedIdToQuantity) {
                if (itemIdAndQuantity.Key != ItemIdHelper.PLAYER_EXPERIENCE_ID) {
                    AddItems(itemIdAndQuantity.Key, itemIdAndQuantity.Value);
                }
            }
        }

        /// <summary>
        /// Overwrites both values outright and fires no signal, including playerLevelChanged.
        /// </summary>
        public void GainXp(int newPlayerXp, int newPlayerLevel) {
            playerXp = newPlayerXp;
            playerLevel = newPlayerLevel;
        }

        public int GetItemQuantity(uint itemId) {
            return _itemStock.GetQuantity(itemId);
        }

        public List<int> GetGraduateItemQuantities(ItemTypeEnum itemType)
        {
            return _itemStock.GetGraduateItemQuantities(itemType);
        }

        /// <summary>
        /// Returns true when the key exists in _missionIdToObjectives with any objective bit set
        /// (value of 1 or more).
        /// </summary>
        public bool HasAlreadyDropOnce(uint lootTableId) {
            return _missionIdToObjectives.ContainsKey(lootTableId) && _missionIdToObjectives[lootTableId] >= 1;
        }

        /// <summary>
        /// objectiveMask is a bit set: 1 is mission completion, and 2 and 4 are the extra
        /// objectives. Completing the mission adds dailyCompletion, unlocks the next mission and
        /// its chapter, and can open the hard chapter. Each set bit is then recorded once through
        /// UnlockMissionObjective.
        /// </summary>
        public void UpdateProgression(ChapterConfig chapter, ChapterConfig hardChapter, MissionConfig mission, MissionConfig nextMission,
            MissionConfig firstHardMission, int objectiveMask, int dailyCompletion)
        {
            if ((objectiveMask & 1) != 0) {
                // The += needs an existing entry for the mission; a missing key throws.
                _missionIdToDailyCompletion[mission.missionId] += dailyCompletion;
                missionDailyCompletionChanged.Execute(mission.missionId, _missionIdToDailyCompletion[mission.missionId]);
                // nextMission is dereferenced whenever mission.nextMissionId is non-zero, so
                // callers must pass it in that case.
                if (mission.nextMissionId != 0) {
                    missionIdToUnlockState[nextMission.missionId] = true;
                    chapterIdToUnlockState[nextMission.chapterId] = true;
                }
                // The hard chapter opens only when this chapter has one, when this mission is the
                // chapter's last (no next mission, or the next one belongs to another chapter),
                // and when playerLevel meets hardChapter.levelRequired. Short-circuiting means
                // hardChapter is read only once the first two checks pass.
                if (chapter.hardChapterId != 0 && 
                    (nextMission == null || chapter.id != nextMission.chapterId) && 
                    playerLevel >= hardChapter.levelRequired)
                {
                    chapterIdToUnlockState[chapter.hardChapterId] = true;
                    missionIdToUnlockState[firstHardMission.missionId] = true;
                }

                UnlockMissionObjective(chapter.id, mission.missionId, 1);
            }
            if ((objectiveMask & 2) != 0) {
                UnlockMissionObjective(chapter.id, mission.missionId, 2);
            }
            if ((objectiveMask & 4) != 0) {
                UnlockMissionObjective(chapter.id, mission.missionId, 4);
            }
        }

        /// <summary>
        /// Counts an objective only the first time its bit appears, so replays do not inflate the
        /// chapter total. With stored bits 0b011 and mask 4, the count rises by one and the bits
        /// become 0b111; a later mask of 2 changes nothing. Both dictionaries need entries for the
        /// given ids.
        /// </summary>
        public void UnlockMissionObjective(uint chapterId, uint missionId, int objectiveMask) {
            if ((_missionIdToObjectives[missionId] & objectiveMask) == 0) {
                _chapterIdToObjectivesCount[chapterId]++;
                _missionIdToObjectives[missionId] |=  objectiveMask;
                chapterObjectivesCountChanged.Execute(chapterId, _chapterIdToObjectivesCount[chapterId]);
                missionObjectivesChanged.Execute(missionId, objectiveMask);
            }
        }

        /// <summary>
        /// Integer division returns 1 only while the count lies between the chapter's full total
        /// and just under twice that total. With 4 missions and P objectives per mission, the
        /// chapter is complete from 4P to 8P−1. missionsIds must be non-empty, or the division
        /// throws.
        /// </summary>
        public bool IsChapterComplete(ChapterConfig config) {
            return _chapterIdToObjectivesCount[config.id] / (config.missionsIds.Count * CampaignHelper.OBJECTIF_PER_MISSION) == 1;
        }

        /// <summary>
        /// Event version of campaign progression. Completing a mission adds to the daily count only
        /// for events that reset, and unlocks the following mission in the event's list. Objective
        /// bits are recorded only for events whose meta is NONE.
        /// </summary>
        public void UpdateProgression(EventConfig eventConfig, EventMissionConfig mission, int objectives, int dailyCompletion) {
            if ((objectives & 1) != 0) {
                if (eventConfig.completionResetType != EventResetTypeEnum.NONE) {
                    _missionIdToDailyCompletion[mission.missionId] += dailyCompletion;
                    missionDailyCompletionChanged.Execute(mission.missionId, _missionIdToDailyCompletion[mission.missionId]);
                }

                // The index after the current one: with missionIds [10, 11, 12], mission 11
                // unlocks 12, while mission 12 gives 3, which equals Count, so nothing unlocks.
                // IndexOf returns -1 for an absent id, which makes the index 0.
                int currentMissionIdx = eventConfig.missionIds.IndexOf(mission.missionId) + 1;
                if (currentMissionIdx < eventConfig.missionIds.Count) {
                    missionIdToUnlockState[eventConfig.missionIds[currentMissionIdx]] = true;
                }
            }

            if (eventConfig.meta == EventMetaEnum.NONE) {
                if ((objectives & 1) != 0) {
                    UnlockMissionObjective(mission.missionId, 1);
                }
                if ((objectives & 2) != 0) {
                    UnlockMissionObjective(mission.missionId, 2);
                }
                if ((objectives & 4) != 0) {
                    UnlockMissionObjective(mission.missionId, 4);
                }
            }
        }

        /// <summary>
        /// Same first-time bit check as the chapter overload, but no chapter count changes or
        /// chapterObjectivesCountChanged signal here.
        /// </summary>
        public void UnlockMissionObjective(uint eventMissionId, int objectiveMask) {
            if ((_missionIdToObjectives[eventMissionId] & objectiveMask) == 0) {
                _missionIdToObjectives[eventMissionId] |= objectiveMask;
                missionObjectivesChanged.Execute(eventMissionId, objectiveMask);
            }
        }

        private List<UnlockableTypeEnum> _playerUnlockables = new List<UnlockableTypeEnum>();
        private Dictionary<uint, List<UnlockableTypeEnum>> _soldierIdToUnlockables = new Dictionary<uint, List<UnlockableTypeEnum>>();

        public bool HasPlayerUnlockable(UnlockableTypeEnum type) {
            return _playerUnlockables.Contains(type);
        }

        /// <summary>
        /// A query on an unseen soldier creates that soldier's empty list as a side effect and
        /// returns false.
        /// </summary>
        public bool HasSoldierUnlockable(UnlockableTypeEnum type, uint soldierId) {
            if (!_soldierIdToUnlockables.ContainsKey(soldierId)) {
                _soldierIdToUnlockables[soldierId] = new List<UnlockableTypeEnum>();
                return false;
            }
            return _soldierIdToUnlockables[soldierId].Contains(type);
        }

        /// <summary>
        /// Appends without a duplicate check; Contains is still correct either way. The signal
        /// receives only the newly passed list.
        /// </summary>
        public void AddPlayerUnlockables(List<UnlockableTypeEnum> unlockables) {
            _playerUnlockables.AddRange(unlockables);
            _playerUnlockablesReached.Execute(unlockables);
        }

        public void AddSoldierUnlockables(List<UnlockableTypeEnum> unlockables, uint soldierId) {
            if (!_soldierIdToUnlockables.ContainsKey(soldierId)) {
                _soldierIdToUnlockables[soldierId] = new List<UnlockableTypeEnum>();
            }
            _soldierIdToUnlockables[soldierId].AddRange(unlockables);
            _soldierUnlockablesReached.Execute(soldierId, unlockables);
        }

        /// <summary>
        /// Empties the progression dictionary and sets the state to NONE; every other collection
        /// keeps its contents.
        /// </summary>
        public void Clear() {
            _soldierIdToSoldierProgression.Clear();
            state = ModelState.NONE;
        }

        /// <summary>
        /// After base.Reset, disposes the soldierUnlocked, soldierUpgraded and
        /// selectedOrdersChanged signals.
        /// </summary>
        public override void Reset() {
            base.Reset();
            _soldierUnlocked.Dispose();
            _soldierUpgraded.Dispose();
            _selectedOrdersChanged.Dispose();
        }

        /// <summary>
        /// Clear runs before base.Destroy, so the progression data and state are already reset when
        /// the base teardown runs.
        /// </summary>
        public override void Destroy() {
            Clear();
            base.Destroy();
        }
    }
}
