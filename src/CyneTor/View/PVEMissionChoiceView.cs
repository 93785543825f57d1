/*
 * Drives the campaign mission picker: the player chooses a chapter and a difficulty, browses that
 * chapter's missions in a carousel, and starts a fight or a clear on the focused mission.
 * Initialize collects models and services and hooks the carousel. InitializationComplete binds
 * model events, sets up the buttons, builds one chapter button per normal chapter and then follows
 * application state changes. Entering the mission-choice state first runs InitFocusedMission to
 * pick the chapter and mission, then RefreshAll to redraw everything. _isDifficultyNormal chooses
 * which ordered chapter list the indexes refer to. _currentChapterIndex and _startingMissionIndex
 * must be set before any refresh reads them.
 */
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Tool;
using CyneTor.Type;
using CyneTor.Widget;
using ZalroZa;
using RenleTia;
using Valmetec.View;
using Jalratix;
using ValmetecLang.Model;
using ValmetecLang.Service;
using ValmetecHistory.Model;
using ValmetecHistory.Event;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using CyneTor.Type.Enum;

namespace CyneTor.View
{
    /// <summary>
    /// Main pve view where player can select a mission to play or clear
    /// </summary>
    public class PVEMissionChoiceView : AbstractView
    {
        #region Exposed Set In Editor Attributes
        /// <summary>
        /// Shown on entering the mission-choice state and hidden on leaving it.
        /// </summary>
        [SerializeField]
        private GameObject _root;
        /// <summary>
        /// Holds the mission tiles and the detailed tile. Its currentMissionIndex is what
        /// GetMissionId reads, so it decides which mission the fight and clear buttons act on.
        /// </summary>
        [SerializeField]
        private MissionCarrouselWidget _carrouselWidget;
        /// <summary>
        /// Parent transform for the chapter buttons built in InitChapterTiles.
        /// </summary>
        [SerializeField]
        private GameObject _chapterRoot;
        /// <summary>
        /// Instantiated once per normal chapter. The hard chapter list reuses the same buttons by
        /// index.
        /// </summary>
        [SerializeField]
        private GameObject _chapterButtonPrefab;
        /// <summary>
        /// Shows objectives earned against the chapter's total and whether its reward was claimed.
        /// It is also the target of the badge set in RefreshChapterCompletion.
        /// </summary>
        [SerializeField]
        private CompletionPanelWidget _chapterCompletion;
        /// <summary>
        /// Difficulty toggle. Its boolean arrives in OnDifficultyButtonClick as "is normal" and is
        /// written straight into _isDifficultyNormal.
        /// </summary>
        [SerializeField]
        private OnOffWidget _chapterModeOnOffWidget;
        /// <summary>
        /// Played forward when the mission objectives animation of a tile finishes.
        /// </summary>
        [SerializeField]
        private UIAnimationSequence _chapterCompletionSequence;
        /// <summary>
        /// Replaces the carousel whenever the starting mission of the shown chapter is locked (see
        /// HideTiles).
        /// </summary>
        [SerializeField]
        private CustomText _hardmodeLockedText;
        #endregion Exposed Set In Editor Attributes

        #region Private Attributes
        /// <summary>
        /// Upper-cased once in InitializationComplete. It is the fight button's label and the base
        /// of its title, which gets a remaining-count suffix in hard mode.
        /// </summary>
        private string _fightKeyword;
        /// <summary>
        /// Shown in place of the arena name on tiles of locked missions.
        /// </summary>
        private string _lockedKeyword;

        // CHAPTER
        private bool _isDifficultyNormal = true;
        /// <summary>
        /// Position in the ordered chapter list for the current difficulty, not a chapter id. The
        /// same index can name different chapters in normal and in hard mode.
        /// </summary>
        private int _currentChapterIndex;
        /// <summary>
        /// Position in the current chapter's missionsIds that the carousel opens on, and that
        /// HideTiles checks for its lock state.
        /// </summary>
        private int _startingMissionIndex;
        /// <summary>
        /// Id of the one mission whose progression animation should play. 0 means none. It is
        /// cleared as soon as a tile or the detailed tile uses it, so the animation plays only
        /// once.
        /// </summary>
        private uint _updatedProgressionMissionId;

        // SERVICES
        private ApplicationStateHistoryModel _applicationStateHistoryModel;
        /// <summary>
        /// Loads the sprites for reward icons, token rewards and enemy portraits.
        /// </summary>
        private LoadAssetService _loadAssetService;
        private LangService _langService;
        private BadgeNotificationService _badgeNotificationService;

        // DATA
        private CampaignModel _campaignModel;
        private SoldiersModel _soldiersModel;
        private PlayerModel _playerModel;
        private ArenaModel _arenaModel;
        private BattleModel _battleModel;
        private ItemsModel _itemsModel;
        private LootTableModel _lootTableModel;
        private ConstantModel _constantModel;
        private ComputeEnemyPowerService _computeEnemyPowerService;
        private ItemLocatorModel _itemLocatorModel;

        // FIGHT / UI
        private readonly int NB_ENEMIES_MAX_DISPLAYED = 4;
        /// <summary>
        /// Reused for the detailed title and the fight title. Setting Length to 0 empties it before
        /// each build.
        /// </summary>
        private StringBuilder _stringBuilder = new StringBuilder();
        /// <summary>
        /// One button per normal chapter. Button i stands for GetChapterId(i) in whichever
        /// difficulty is active.
        /// </summary>
        private List<ChapterButton> _chapterButtons = new List<ChapterButton>();
        /// <summary>
        /// Enemy loadout ids of the focused mission across all waves, sorted so the strongest
        /// status and level come first.
        /// </summary>
        private List<int> _orderedEnemies = new List<int>();
        /// <summary>
        /// Maps an enemy loadout id to its (wave, slot) in the battle config, which is how its
        /// status is found in statuses. If an id appears twice, only its last position is kept.
        /// </summary>
        private Dictionary<int, KeyValuePair<int, int>> _enemyIdToIndex = new Dictionary<int, KeyValuePair<int, int>>();

        // QUICK BUY
        private uint _selectedCurrencyItemId;
        #endregion Private Attributes

        #region Private And protected Methods

        /* ---------- INITIALIZATION ---------- */
        public override void Initialize()
        {
            _applicationStateHistoryModel = GetModel<ApplicationStateHistoryModel>();
            _loadAssetService = GetService<LoadAssetService>();
            _langService = GetService<LangService>();
            _badgeNotificationService = GetService<BadgeNotificationService>();

            _campaignModel = WaitModel<CampaignModel>();
            _soldiersModel = WaitModel<SoldiersModel>();
            _playerModel = WaitModel<PlayerModel>();
            _arenaModel = WaitModel<ArenaModel>();
            _battleModel = WaitModel<BattleModel>();
            _itemsModel = WaitModel<ItemsModel>();
            _lootTableModel = WaitModel<LootTableModel>();
            _constantModel = WaitModel<ConstantModel>();
            _itemLocatorModel = GetModel<ItemLocatorModel>();
            LangModel langModel = WaitModel<ValmetecLang.Model.LangModel>();

            _computeEnemyPowerService = GetService<ComputeEnemyPowerService>();

            // A tile click refreshes the detailed tile for the carousel's current mission.
            _carrouselWidget.onTileClicked.Bind(OnMissionTileClicked);
            _carrouselWidget.detailedMissionTile.rewardPool.Init(false);
            _carrouselWidget.detailedMissionTile.missionObjectiveWidget.Init();
            // The end of the detailed tile's objectives animation triggers the chapter completion
            // sequence.
            _carrouselWidget.detailedMissionTile.missionObjectiveWidget.onMissionObjectivesAnimationEnded.Bind(MissionObjectifAnimationHandler);
        }

        /// <summary>
        /// Runs after Initialize, once the waited models are available. It binds data events and
        /// prepares buttons and chapter tiles before it processes the current application state.
        /// </summary>
        public override void InitializationComplete()
        {
            // Any change in item quantities can change whether fight or clear is affordable. The
            // handler redraws the detailed tile only while it is visible.
            _playerModel.itemQuantitiesChanged.Bind(OnItemQuantitiesChanged);
            // The claimed chapter id is ignored. The panel always redraws for the current chapter.
            _playerModel.chapterRewardClaim.Bind(RefreshChapterCompletion);
            _campaignModel.selectedChapterChanged.Bind(OnChapterSelectedChanged);

            _lockedKeyword = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "LOCKED").ToUpper();
            _fightKeyword = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "FIGHT").ToUpper();

            _carrouselWidget.detailedMissionTile.fightButton.InitButton();
            // Both fight states carry the same label but differ in callback. FIGHT_OK starts the
            // mission, and FIGHT_NOT_OK opens the energy quick-buy popup. RefreshDetailedTile
            // picks between them with Canfight.
            _carrouselWidget.detailedMissionTile.fightButton.SetState((int)DetailedPVEMissionTileWidget.DetailedPVETileStateEnum.FIGHT_OK, _fightKeyword, OnFightButtonClick);
            _carrouselWidget.detailedMissionTile.fightButton.SetState((int)DetailedPVEMissionTileWidget.DetailedPVETileStateEnum.FIGHT_NOT_OK, _fightKeyword, OnNotEnoughEnergyClick);
            _carrouselWidget.detailedMissionTile.clearButton.InitButton();
            _carrouselWidget.detailedMissionTile.clearButton.SetState((int)DetailedPVEMissionTileWidget.DetailedPVETileStateEnum.CLEAR, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "CLEAR").ToUpper(), OnClearButtonClick);
            // CLEAR_LOCKED gets a label but no callback.
            _carrouselWidget.detailedMissionTile.clearButton.SetState((int)DetailedPVEMissionTileWidget.DetailedPVETileStateEnum.CLEAR_LOCKED, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "CLEAR").ToUpper());

            _chapterModeOnOffWidget.InitOnOff(OnOffWidget.OffButtonFeedback.NEGATIVE_FEEDBACK);
            _chapterModeOnOffWidget.onButtonClicked.Bind(OnDifficultyButtonClick);
            _chapterModeOnOffWidget.SetTitles(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "NORMAL_DIFFICULTY").ToUpper(), _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "HARD_DIFFICULTY").ToUpper());

            // Must run before the state handler below, because RefreshAll and SwitchChapter index
            // into _chapterButtons.
            InitChapterTiles();

            _applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);
            // Called directly so the view is correct even when the mission-choice state was
            // already active before this binding.
            ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);
        }

        private void ApplicationStateChangedHandler(int state)
        {
            if (state == (int)ApplicationStateEnum.PVE_MISSION_CHOICE)
            {
                // enter state
                _root.SetActive(true);
                // Sets the difficulty and both indexes first, because RefreshAll reads them to
                // choose chapter and tiles.
                InitFocusedMission();
                RefreshAll();
            }
            else
            {
                // exit state
                _root.SetActive(false);
            }
        }
        #endregion Private And protected Methods

        #region Configure Tiles
        /// <summary>
        /// Builds the buttons from the normal chapter count only. In hard mode RefreshChapterTiles
        /// looks up GetChapterId(i) in the hard list for each of these buttons.
        /// </summary>
        private void InitChapterTiles()
        {
            for (int i = 0; i < _campaignModel.orderedNormalChapterIds.Count; i++)
            {
                _chapterButtons.Add(Instantiate(_chapterButtonPrefab).GetComponent<ChapterButton>());
                _chapterButtons[i].InitButton();
                _chapterButtons[i].SetIndice(i);
                // Two-digit, one-based label: index 0 shows "01", index 9 shows "10".
                _chapterButtons[i].SetChapterNumber((i + 1).ToString("00"));
                // Only the neutral states get the click callback here. Lock and activate states
                // are set without one.
                _chapterButtons[i].SetState((int)ChapterButton.ChapterButtonStateEnum.NEUTRAL, OnChapterTileClick);
                _chapterButtons[i].SetState((int)ChapterButton.ChapterButtonStateEnum.NEUTRAL_HARD, OnChapterTileClick);
                _chapterButtons[i].transform.SetParent(_chapterRoot.transform);
                // Scale is reset after reparenting so the button keeps unit scale under the
                // chapter root.
                _chapterButtons[i].transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Chooses the focus in one of two ways. If the campaign has a target mission, its chapter,
        /// difficulty and mission are used. Otherwise the difficulty comes from the current chapter
        /// config, and the last chapter and mission of the leading unlocked run are used.
        /// </summary>
        private void InitFocusedMission()
        {
            _updatedProgressionMissionId = 0;
            if (_campaignModel.targetMissionId != 0)
            {
                SetToTargetMission();
                if (_playerModel.playMissionProgressionAnimation)
                {
                    // GetMissionId reads the carousel's current index, not _startingMissionIndex,
                    // so this is whichever mission the carousel is on at this moment.
                    _updatedProgressionMissionId = GetMissionId();
                }
            }
            else
            {
                // Difficulty must be known before SetLastChapterUnlocked, which walks the list of
                // that difficulty.
                SetDifficulty();
                SetLastChapterUnlocked();
                SetLastMissionUnlock();
                // The > 0 guard keeps the lookup below from using index -1. Example: starting
                // index 3 marks the mission at index 2 for the progression animation.
                if (_playerModel.playMissionProgressionAnimation && _startingMissionIndex > 0)
                {
                    _updatedProgressionMissionId = _campaignModel.chapterIdToChapterConfig[GetChapterId(_currentChapterIndex)].missionsIds[_startingMissionIndex - 1]; // previous mission because could be new chapter
                }
            }

            // Called with the index already chosen, so the same button is set to neutral and then
            // to activate, and the chapter selection is dispatched.
            SwitchChapter(_currentChapterIndex);

            _chapterModeOnOffWidget.RefreshOnOffWidget(_isDifficultyNormal);
        }

        /// <summary>
        /// Resets the previously active button to the neutral state of the current difficulty,
        /// activates the new one, stores the index and dispatches SelectChapterEvent with the
        /// matching chapter id.
        /// </summary>
        private void SwitchChapter(int chapterIndex)
        {
            if (_currentChapterIndex >= 0)
            { // currentIndex == -1 == no more latest chapter value
                if (_isDifficultyNormal)
                {
                    _chapterButtons[_currentChapterIndex].ChangeState((int)ChapterButton.ChapterButtonStateEnum.NEUTRAL);
                }
                else
                {
                    _chapterButtons[_currentChapterIndex].ChangeState((int)ChapterButton.ChapterButtonStateEnum.NEUTRAL_HARD);
                }
            }
            if (_isDifficultyNormal)
            {
                _chapterButtons[chapterIndex].ChangeState((int)ChapterButton.ChapterButtonStateEnum.ACTIVATE);
            }
            else
            {
                _chapterButtons[chapterIndex].ChangeState((int)ChapterButton.ChapterButtonStateEnum.ACTIVATE_HARD);
            }
            _currentChapterIndex = chapterIndex;

            // Sent after the index is stored, so the id comes from the new index.
            Dispatcher.Dispatch(new SelectChapterEvent(SelectChapterEvent.SELECT_CHAPTER, GetChapterId(_currentChapterIndex)));
        }

        private void SetDifficulty()
        {
            // A missing chapter config counts as normal. Only a chapter typed HARD switches to
            // hard.
            _isDifficultyNormal = _campaignModel.currentChapterConfig == null || _campaignModel.currentChapterConfig.type != MissionTypeEnum.HARD;
        }

        /// <summary>
        /// Keeps the last index of the leading run of unlocked chapters. Example: unlock states
        /// [true, true, false, true] give index 1. If the first chapter is locked,
        /// _currentChapterIndex keeps its previous value.
        /// </summary>
        private void SetLastChapterUnlocked()
        {
            // Chapters are ordered by default
            for (int i = 0, orderedChaptersCount = _isDifficultyNormal ? _campaignModel.orderedNormalChapterIds.Count : _campaignModel.orderedHardChapterIds.Count; i < orderedChaptersCount; i++)
            {
                if (_playerModel.chapterIdToUnlockState[GetChapterId(i)])
                {
                    _currentChapterIndex = i;
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Same scan over the current chapter's missions. Example: [unlocked, unlocked, locked]
        /// gives index 1. If the first mission is locked, _startingMissionIndex keeps its previous
        /// value.
        /// </summary>
        private void SetLastMissionUnlock()
        {
            for (int i = 0; i < _campaignModel.chapterIdToChapterConfig[GetChapterId(_currentChapterIndex)].missionsIds.Count; i++)
            {
                if (_playerModel.missionIdToUnlockState[_campaignModel.chapterIdToChapterConfig[GetChapterId(_currentChapterIndex)].missionsIds[i]])
                {
                    _startingMissionIndex = i;
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Moves the focus to the given chapter in the current difficulty's list and starts on its
        /// first mission whose objectives are not all earned. If every mission already has ALL,
        /// only the chapter index changes.
        /// </summary>
        private void SetFirstUncompleteMission(uint chapterId)
        {
            // Difficulty is taken again from currentChapterConfig before the list is searched, and
            // the toggle is redrawn to match.
            SetDifficulty();
            _chapterModeOnOffWidget.RefreshOnOffWidget(_isDifficultyNormal);

            for (int j = 0; j < GetChaptersByDifficulty().Count; j++)
            {
                if (GetChaptersByDifficulty()[j] == chapterId)
                {
                    _currentChapterIndex = j;
                    for (int i = 0; i < _campaignModel.chapterIdToChapterConfig[chapterId].missionsIds.Count; i++)
                    {
                        // Objectives are stored as an int and compared with
                        // MissionObjectiveEnum.ALL, so any mission still missing an objective
                        // stops the search.
                        if (_playerModel.missionIdToObjectives[_campaignModel.chapterIdToChapterConfig[chapterId].missionsIds[i]] != (int)MissionObjectiveEnum.ALL)
                        {
                            _startingMissionIndex = i;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Here difficulty is normal only if the target's chapter is typed NORMAL, which is
        /// stricter than SetDifficulty. The target's chapter is then found in that list, and its
        /// position in missionsIds becomes the starting index. If it is not found, both indexes
        /// stay unchanged.
        /// </summary>
        private void SetToTargetMission()
        {
            _isDifficultyNormal = _campaignModel.chapterIdToChapterConfig[_campaignModel.missionIdToMissionConfig[_campaignModel.targetMissionId].chapterId].type == MissionTypeEnum.NORMAL;
            for (int i = 0; i < GetChaptersByDifficulty().Count; i++)
            {
                if (GetChaptersByDifficulty()[i] == _campaignModel.missionIdToMissionConfig[_campaignModel.targetMissionId].chapterId)
                {
                    _currentChapterIndex = i;
                    for (int j = 0; j < _campaignModel.chapterIdToChapterConfig[GetChaptersByDifficulty()[i]].missionsIds.Count; j++)
                    {
                        if (_campaignModel.chapterIdToChapterConfig[GetChaptersByDifficulty()[i]].missionsIds[j] == _campaignModel.targetMissionId)
                        {
                            _startingMissionIndex = j;
                        }
                    }
                    // Stops after the matching chapter. The inner loop has no break, so a mission
                    // listed twice ends on its last position.
                    break;
                }
            }
        }

        /// <summary>
        /// Every index-based lookup in this view goes through this choice, so changing
        /// _isDifficultyNormal changes the meaning of every stored index.
        /// </summary>
        private List<uint> GetChaptersByDifficulty()
        {
            if (_isDifficultyNormal)
            {
                return _campaignModel.orderedNormalChapterIds;
            }
            return _campaignModel.orderedHardChapterIds;
        }

        /// <summary>
        /// Throws if index is outside the current difficulty's list, as List indexing does.
        /// </summary>
        private uint GetChapterId(int index)
        {
            return GetChaptersByDifficulty()[index];
        }

        /// <summary>
        /// Uses the carousel's current index, so after the player scrolls the carousel, fight and
        /// clear act on the tile now shown rather than on _startingMissionIndex.
        /// </summary>
        private uint GetMissionId()
        {
            return _campaignModel.chapterIdToChapterConfig[GetChapterId(_currentChapterIndex)].missionsIds[_carrouselWidget.currentMissionIndex];
        }

        #endregion Configure Tiles

        #region UI Refresh

        /// <summary>
        /// Orders two enemies by the status at their (wave, slot), then by soldier level, and
        /// returns 0 when both tie. RefreshEnemies negates the result, so higher values come first.
        /// Example: two equal statuses with levels 5 and 8 give -1, negated to 1, so the level-8
        /// enemy sorts first.
        /// </summary>
        private int CompareEnemies(BattleConfig bc, int id1, int id2)
        {
            if (bc.statuses[_enemyIdToIndex[id1].Key][_enemyIdToIndex[id1].Value] < bc.statuses[_enemyIdToIndex[id2].Key][_enemyIdToIndex[id2].Value])
            {
                return -1;
            }
            if (bc.statuses[_enemyIdToIndex[id1].Key][_enemyIdToIndex[id1].Value] > bc.statuses[_enemyIdToIndex[id2].Key][_enemyIdToIndex[id2].Value])
            {
                return 1;
            }
            if (_battleModel.soldierLoadoutIdToConfig[id1].soldierProgression.soldierLevel < _battleModel.soldierLoadoutIdToConfig[id2].soldierProgression.soldierLevel)
            {
                return -1;
            }
            if (_battleModel.soldierLoadoutIdToConfig[id1].soldierProgression.soldierLevel > _battleModel.soldierLoadoutIdToConfig[id2].soldierProgression.soldierLevel)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// True when CampaignHelper reports at least one possible run of the carousel's current
        /// mission.
        /// </summary>
        private bool Canfight()
        {
            return CampaignHelper.GetNbMissionsPossible(_playerModel, _campaignModel, _itemsModel, _constantModel, GetMissionId()) > 0;
        }

        /// <summary>
        /// Same test using the auto-win count, for the clear button.
        /// </summary>
        private bool CanClear()
        {
            return CampaignHelper.GetNbAutoWinPossible(_playerModel, _campaignModel, _itemsModel, _constantModel, GetMissionId()) > 0;
        }

        /// <summary>
        /// Uses the first-time reward table until the mission has dropped once, then the repeat
        /// table. Returns the icon of the first soldier-token item, and only for unlocked missions.
        /// Otherwise it returns null.
        /// </summary>
        private Sprite GetTokenReward(uint missionId)
        {
            List<LootReward> orderedRewards = _playerModel.HasAlreadyDropOnce(missionId) ? _lootTableModel.missionIdToLootRewards[missionId] : _lootTableModel.missionIdToFirstRewards[missionId];

            if (_playerModel.missionIdToUnlockState[missionId])
            {
                for (int j = 0; j < orderedRewards.Count; j++)
                {
                    if (_itemsModel.itemIdToItemConfig[orderedRewards[j].itemId].type == ItemTypeEnum.SOLDIER_TOKEN)
                    {
                        return _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemsModel.itemIdToItemConfig[orderedRewards[j].itemId].iconPath, AssetType.SPRITE) as Sprite;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Checks the starting mission of the current chapter. If it is locked, the locked text is
        /// shown instead of the whole carousel.
        /// </summary>
        private void HideTiles()
        {
            uint missionId = _campaignModel.chapterIdToChapterConfig[GetChapterId(_currentChapterIndex)].missionsIds[_startingMissionIndex];
            var isLocked = !_playerModel.missionIdToUnlockState[missionId];
            _hardmodeLockedText.gameObject.SetActive(isLocked);
            _carrouselWidget.gameObject.SetActive(!isLocked);
        }

        /// <summary>
        /// The difficulty button is updated before the chapter and mission tiles are redrawn.
        /// </summary>
        private void RefreshAll()
        {
            RefreshHardDifficultyButton();
            RefreshChapterTiles();
        }

        /// <summary>
        /// All chapter buttons are redrawn first, then the mission tiles of the current chapter.
        /// </summary>
        private void RefreshChapterTiles()
        {
            for (int i = 0; i < _chapterButtons.Count; i++)
            {
                RefreshChapterTile(i);
            }
            RefreshMissionTiles();
        }

        /// <summary>
        /// Locked chapters get the lock state of the current difficulty. Unlocked ones get activate
        /// if they are the current chapter and neutral if not. The text color flag is true only
        /// when every objective is earned.
        /// </summary>
        private void RefreshChapterTile(int chapterTileToRefresh)
        {
            uint chapterId = GetChapterId(chapterTileToRefresh);

            if (!_playerModel.chapterIdToUnlockState[chapterId])
            {
                if (_isDifficultyNormal)
                {
                    _chapterButtons[chapterTileToRefresh].ChangeState((int)ChapterButton.ChapterButtonStateEnum.LOCK);
                }
                else
                {
                    _chapterButtons[chapterTileToRefresh].ChangeState((int)ChapterButton.ChapterButtonStateEnum.LOCK_HARD);
                }
            }
            else
            {
                if (chapterTileToRefresh == _currentChapterIndex)
                {
                    if (_isDifficultyNormal)
                    {
                        _chapterButtons[chapterTileToRefresh].ChangeState((int)ChapterButton.ChapterButtonStateEnum.ACTIVATE);
                    }
                    else
                    {
                        _chapterButtons[chapterTileToRefresh].ChangeState((int)ChapterButton.ChapterButtonStateEnum.ACTIVATE_HARD);
                    }

                }
                else
                {
                    if (_isDifficultyNormal)
                    {
                        _chapterButtons[chapterTileToRefresh].ChangeState((int)ChapterButton.ChapterButtonStateEnum.NEUTRAL);
                    }
                    else
                    {
                        _chapterButtons[chapterTileToRefresh].ChangeState((int)ChapterButton.ChapterButtonStateEnum.NEUTRAL_HARD);
                    }
                }
                // The full count is mission count × (number of MissionObjectiveEnum names − 1).
                // Example: a 5-mission chapter with a four-name enum is full at 5 × 3 = 15.
                _chapterButtons[chapterTileToRefresh].RefreshTextColor(_playerModel.chapterIdToObjectivesCount[chapterId] == _campaignModel.chapterIdToChapterConfig[chapterId].missionsIds.Count * (System.Enum.GetNames(typeof(MissionObjectiveEnum)).Length - 1));
            }
        }

        /// <summary>
        /// The argument is ignored, so it can be bound to chapterRewardClaim and also be called
        /// with 0. The panel is filled from the current chapter, using the same full-count formula
        /// as the chapter buttons.
        /// </summary>
        private void RefreshChapterCompletion(uint a)
        {
            _chapterCompletion.SetCompletion(_playerModel.chapterIdToObjectivesCount[GetChapterId(_currentChapterIndex)],
                            _campaignModel.chapterIdToChapterConfig[GetChapterId(_currentChapterIndex)].missionsIds.Count * (System.Enum.GetNames(typeof(MissionObjectiveEnum)).Length - 1),
                            _playerModel.chapterIdRewarded.Contains(GetChapterId(_currentChapterIndex)),
                            _playerModel.playMissionProgressionAnimation);

            bool needBadge = false;
            // The badge is shown if any chapter other than the current one is complete but not yet
            // rewarded. It stops at the first such chapter.
            foreach (KeyValuePair<uint, ChapterConfig> pair in _campaignModel.chapterIdToChapterConfig)
            {
                if (_playerModel.IsChapterComplete(pair.Value) && !_playerModel.chapterIdRewarded.Contains(pair.Key) && pair.Key != GetChapterId(_currentChapterIndex))
                {
                    needBadge = true;
                    break;
                }
            }

            if (_playerModel.playMissionProgressionAnimation)
            {
                // Sent after SetCompletion has received the animation flag, so the progression
                // animation is consumed here.
                Dispatcher.Dispatch(new CampaignEvent(CampaignEvent.RESET_PROGRESSION_ANIMATION));
            }

            _badgeNotificationService.DisplayBadgeNotification(_chapterCompletion, needBadge);
        }

        /// <summary>
        /// Fills carousel tiles in the order of the chapter's missions, with tile i matching
        /// missionsIds[i]. Locked missions show the locked keyword instead of the arena name.
        /// </summary>
        private void RefreshMissionTiles()
        {
            int currentMissionTile = 0;
            HideTiles();

            foreach (uint missionId in _campaignModel.chapterIdToChapterConfig[GetChapterId(_currentChapterIndex)].missionsIds)
            {
                var arenaUnlocked = _playerModel.missionIdToUnlockState[missionId];
                // The tile animates only when it holds the marked mission and is not the starting
                // tile. The starting mission's animation is left to the detailed tile check in
                // RefreshDetailedTile.
                var playProgressAnim = missionId == _updatedProgressionMissionId && _startingMissionIndex != currentMissionTile;
                bool isBossBattle = _battleModel.idToConfig[_campaignModel.missionIdToMissionConfig[missionId].battleId].isBossBattle;
                var missionTile = _carrouselWidget.GetMissionTile(currentMissionTile);

                missionTile.SetMissionTile(currentMissionTile, _campaignModel.missionIdToMissionConfig[missionId].name.ToUpper(),
                    arenaUnlocked ? _arenaModel.arenaConfigs[_campaignModel.missionIdToMissionConfig[missionId].arenaId].name.ToUpper() : _lockedKeyword,
                    arenaUnlocked, _playerModel.missionIdToObjectives[missionId], _isDifficultyNormal, GetTokenReward(missionId), isBossBattle, playProgressAnim);
                ((PVEMissionTileWidget)missionTile).SetEndOfObjectivesAnimation(MissionObjectifAnimationHandler);

                if (playProgressAnim)
                {
                    // Clearing the mark keeps the animation from playing again on a later refresh.
                    _updatedProgressionMissionId = 0;
                }

                currentMissionTile++;
            }
            // Opens the starting mission, updates the completion panel, then hides tiles beyond
            // the number of missions just filled.
            _carrouselWidget.OpenDetailedTile(_startingMissionIndex);
            RefreshChapterCompletion(0);
            _carrouselWidget.HideUnusedTile(currentMissionTile);
        }

        /// <summary>
        /// Redraws the open mission's details and records it as the preselected mission. It then
        /// sets the fight and clear button states and prices from what the player can afford.
        /// </summary>
        private void RefreshDetailedTile()
        {
            uint missionId = GetMissionId();

            _playerModel.preselectedMissionId = missionId;

            _stringBuilder.Length = 0;
            // The title is the localized "MISSION" word, a space and the mission name, all
            // upper-cased.
            _stringBuilder.Append(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "MISSION").ToUpper());
            _stringBuilder.Append(" ");
            _stringBuilder.Append(_campaignModel.missionIdToMissionConfig[missionId].name);

            Color titleColor = _isDifficultyNormal ? CustomColorHelper.DETAILED_TILE_ACTIVATE : CustomColorHelper.DETAILED_TILE_RED;
            Color tileColor = _isDifficultyNormal ? CustomColorHelper.MISSION_CHOICE_ENNEMY_BACKGROUND : CustomColorHelper.MISSION_CHOICE_ENNEMY_BACKGROUND_HARD;

            // Matches the marked mission without the starting-tile exclusion used for carousel
            // tiles, then clears the mark.
            var playProgressAnim = missionId == _updatedProgressionMissionId;
            _carrouselWidget.detailedMissionTile.SetDetailedTile(_stringBuilder.ToString().ToUpper(),
                _arenaModel.arenaConfigs[_campaignModel.missionIdToMissionConfig[missionId].arenaId].name.ToUpper(),
                _computeEnemyPowerService.GetEnemyPower(missionId), titleColor, tileColor, _playerModel.missionIdToObjectives[missionId],
                StringFormatHelper.SecondToTime((int)_campaignModel.missionIdToMissionConfig[missionId].objectiveTimeOut));
            _carrouselWidget.detailedMissionTile.missionObjectiveWidget.SetObjective(_playerModel.missionIdToObjectives[missionId], playProgressAnim);
            _carrouselWidget.detailedMissionTile.missionObjectiveWidget.SetTimeObjective(StringFormatHelper.SecondToTime((int)_campaignModel.missionIdToMissionConfig[missionId].objectiveTimeOut));
            if (playProgressAnim)
            {
                _updatedProgressionMissionId = 0;
            }
            RefreshRewards(missionId);
            RefreshEnemies(missionId);

            //Fight button update
            _carrouselWidget.detailedMissionTile.fightButton.RefreshCurrency(_campaignModel.missionIdToMissionConfig[missionId].entryPrice);
            // The FIGHT_NOT_OK state routes the click to the energy quick-buy instead of starting
            // the mission.
            if (Canfight())
            {
                _carrouselWidget.detailedMissionTile.fightButton.ChangeState((int)DetailedPVEMissionTileWidget.DetailedPVETileStateEnum.FIGHT_OK);
            }
            else
            {
                _carrouselWidget.detailedMissionTile.fightButton.ChangeState((int)DetailedPVEMissionTileWidget.DetailedPVETileStateEnum.FIGHT_NOT_OK);
            }
            _stringBuilder.Length = 0;
            _stringBuilder.Append(_fightKeyword);
            if (!_isDifficultyNormal)
            {
                _stringBuilder.Append("(");
                // In hard mode the title shows the runs left today: the limit constant minus
                // today's completions. Example: a limit of 3 with 1 done gives "FIGHT(2)".
                _stringBuilder.Append((int)_constantModel.idToConstant[ConstantIdHelper.MISSION_HARD_COMPLETION_LIMIT] - _playerModel.missionIdToDailyCompletion[missionId]);
                _stringBuilder.Append(")");
            }

            _carrouselWidget.detailedMissionTile.fightButton.RefreshTitle(_stringBuilder.ToString());
            // The fight button's tutorial element is tagged with the mission id.
            TutorialElementView tutoView = _carrouselWidget.detailedMissionTile.fightButton.GetComponent<TutorialElementView>(); tutoView.SetRef(missionId);

            //Clear button update
            _carrouselWidget.detailedMissionTile.clearButton.RefreshCurrency(_campaignModel.missionIdToMissionConfig[missionId].simulationPrice);
            if (CanClear())
            {
                _carrouselWidget.detailedMissionTile.clearButton.ChangeState((int)DetailedPVEMissionTileWidget.DetailedPVETileStateEnum.CLEAR);
            }
            else
            {
                _carrouselWidget.detailedMissionTile.clearButton.ChangeState((int)DetailedPVEMissionTileWidget.DetailedPVETileStateEnum.CLEAR_LOCKED);
            }
        }

        /// <summary>
        /// Rebuilds the enemy map and the sorted list for the mission. The top enemy is shown as
        /// the boss only if its status is BOSS. The next slots are filled with the strongest
        /// enemies that are not bosses.
        /// </summary>
        private void RefreshEnemies(uint missionId)
        {
            _enemyIdToIndex.Clear();
            _orderedEnemies.Clear();

            MissionConfig currentMissionConfig = _campaignModel.missionIdToMissionConfig[missionId];
            BattleConfig currentBattleConfig = _battleModel.idToConfig[currentMissionConfig.battleId];
            SoldierLoadoutConfig currentSoldierLoadoutConfig;
            SoldierConfig currentSoldierConfig;
            string assetPath;

            // Saving Enemies and corresponding indexes in battleConfig and sorting them.
            for (int i = 0; i < currentBattleConfig.waves.Count; i++)
            {
                for (int j = 0; j < currentBattleConfig.waves[i].Count; j++)
                {
                    _enemyIdToIndex[currentBattleConfig.waves[i][j]] = new KeyValuePair<int, int>(i, j);
                    _orderedEnemies.Add(currentBattleConfig.waves[i][j]);
                }
            }
            // The comparison is negated so the order is descending: highest status first, then
            // highest level.
            _orderedEnemies.Sort((x, y) => -CompareEnemies(currentBattleConfig, x, y));

            // Boss, if any, is the first ordered enemy
            currentSoldierLoadoutConfig = _battleModel.soldierLoadoutIdToConfig[_orderedEnemies[0]];
            currentSoldierConfig = _soldiersModel.GetSoldierConfigById(currentSoldierLoadoutConfig.soldierProgression.soldierId);

            // The boss check only looks at the first sorted enemy. A BOSS status sorts first only
            // if it is the highest status value among the enemies.
            if (currentBattleConfig.statuses[_enemyIdToIndex[_orderedEnemies[0]].Key][_enemyIdToIndex[_orderedEnemies[0]].Value] == (int)SoldierStatusEnum.BOSS)
            {
                assetPath = SoldierConfigHelper.GetGruntPath(currentMissionConfig.arenaId, currentSoldierConfig.portraitSmall);
                _carrouselWidget.detailedMissionTile.SetBoss(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, assetPath, AssetType.SPRITE) as Sprite);
            }
            else
            {
                _carrouselWidget.detailedMissionTile.HideBoss();
            }


            int currentTile = 0;
            // There's a rest of the crew
            for (int i = 0; currentTile < NB_ENEMIES_MAX_DISPLAYED; i++)
            {
                if (i >= _orderedEnemies.Count)
                {
                    _carrouselWidget.detailedMissionTile.HideEnemy(currentTile); // not enough enemy to fill display
                    currentTile++;
                    continue;
                }
                if (currentBattleConfig.statuses[_enemyIdToIndex[_orderedEnemies[i]].Key][_enemyIdToIndex[_orderedEnemies[i]].Value] != (int)SoldierStatusEnum.BOSS)
                {
                    currentSoldierLoadoutConfig = _battleModel.soldierLoadoutIdToConfig[_orderedEnemies[i]];
                    currentSoldierConfig = _soldiersModel.GetSoldierConfigById(currentSoldierLoadoutConfig.soldierProgression.soldierId);
                    assetPath = SoldierConfigHelper.GetGruntPath(currentMissionConfig.arenaId, currentSoldierConfig.portraitSmall);
                    // The tile is flagged elite when the enemy's status equals ELITE.
                    _carrouselWidget.detailedMissionTile.SetEnemy(currentTile, _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, assetPath, AssetType.SPRITE) as Sprite, (currentBattleConfig.statuses[_enemyIdToIndex[_orderedEnemies[i]].Key][_enemyIdToIndex[_orderedEnemies[i]].Value] == (int)SoldierStatusEnum.ELITE),
                        currentSoldierLoadoutConfig.soldierProgression.soldierLevel);
                    currentTile++;
                }
            }
        }

        /// <summary>
        /// Uses the same first-time or repeat table as GetTokenReward. The item last searched in
        /// the item locator goes to the pool's special tile, and all other items fill pool tiles in
        /// order.
        /// </summary>
        private void RefreshRewards(uint missionId)
        {
            LootReward lootReward = null;
            MissionConfig currentMissionConfig = _campaignModel.missionIdToMissionConfig[missionId];
            List<LootReward> orderedLootRewards = _playerModel.HasAlreadyDropOnce(missionId) ? _lootTableModel.missionIdToLootRewards[missionId] : _lootTableModel.missionIdToFirstRewards[missionId];
            int lootAmount = orderedLootRewards.Count;
            int tileIndex = 0;

            _carrouselWidget.detailedMissionTile.rewardPool.ResetContentPosition();
            // Searched tile is first element of pool, no need to refresh the other, just hide every useless tiles
            _carrouselWidget.detailedMissionTile.rewardPool.HideSearchedTile();
            for (int j = 0; j < lootAmount; j++)
            {
                lootReward = orderedLootRewards[j];

                if (lootReward.itemId == _itemLocatorModel.lastItemIdSearched)
                {
                    _carrouselWidget.detailedMissionTile.rewardPool.SetSearchedItemTile(lootReward.maxQuantity.ToString(), _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemsModel.itemIdToItemConfig[lootReward.itemId].iconPath, AssetType.SPRITE) as Sprite, _itemLocatorModel.lastItemIdSearched, _playerModel.itemIdToQuantity[_itemLocatorModel.lastItemIdSearched].ToString());
                }
                else
                {
                    _carrouselWidget.detailedMissionTile.rewardPool.GetTile(tileIndex).SetItemTile(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemsModel.itemIdToItemConfig[lootReward.itemId].iconPath, AssetType.SPRITE) as Sprite,
                        lootReward.maxQuantity.ToString(), lootReward.itemId, IsFirstTimeExclusive(lootReward.itemId, missionId));
                    // tileIndex counts only the regular tiles. EndOfRefresh still receives the
                    // full reward count, searched item included.
                    tileIndex++;
                }
            }
            _carrouselWidget.detailedMissionTile.rewardPool.EndOfRefresh(lootAmount);
        }

        /// <summary>
        /// An item counts as first-time exclusive when it is absent from the mission's repeat loot
        /// table. Example: a first-reward item not listed in missionIdToLootRewards returns true.
        /// </summary>
        private bool IsFirstTimeExclusive(uint itemId, uint missionId)
        {
            for (int i = 0; i < _lootTableModel.missionIdToLootRewards[missionId].Count; i++)
            {
                if (_lootTableModel.missionIdToLootRewards[missionId][i].itemId == itemId)
                {
                    return false;
                }
            }
            return true;
        }

        private void RefreshHardDifficultyButton()
        {
            // Reads the first hard chapter, so the hard chapter list must not be empty.
            if (_playerModel.chapterIdToUnlockState[_campaignModel.orderedHardChapterIds[0]]) // is first chapter hard unlocked
            {
                _chapterModeOnOffWidget.RefreshOnOffStatus(OnOffWidget.OnOffStatusEnum.FREE);
            }
            else
            {
                _chapterModeOnOffWidget.RefreshOnOffStatus(OnOffWidget.OnOffStatusEnum.FREE);
            }
        }

        #endregion UI Refresh

        #region Button Callback

        /// <summary>
        /// Switches chapter, starts on its last leading unlocked mission, and redraws all chapter
        /// and mission tiles. Difficulty is unchanged.
        /// </summary>
        private void OnChapterTileClick(int chapterTileIndex)
        {
            SwitchChapter(chapterTileIndex);
            // new chap

            SetLastMissionUnlock();

            RefreshChapterTiles();
        }

        private void OnMissionTileClicked(int missionIndex)
        {
            // RefreshDetailedTile sets the same value again.
            _playerModel.preselectedMissionId = GetMissionId();
            RefreshDetailedTile();
        }

        /// <summary>
        /// Changing difficulty keeps no chapter id. The index is rebuilt from the new list's unlock
        /// run, the selection is dispatched, and the mission index is recomputed before everything
        /// is redrawn.
        /// </summary>
        private void OnDifficultyButtonClick(bool isDifNormal)
        {
            _isDifficultyNormal = isDifNormal;
            SetLastChapterUnlocked();
            Dispatcher.Dispatch(new SelectChapterEvent(SelectChapterEvent.SELECT_CHAPTER, GetChapterId(_currentChapterIndex)));
            SetLastMissionUnlock();

            RefreshAll();
        }

        /// <summary>
        /// Publishes the chapter, the mission and the target mission before requesting the
        /// team-selection state, so they are sent before the view leaves this state.
        /// </summary>
        private void OnFightButtonClick(int a)
        {
            uint missionId = GetMissionId();
            uint chapterId = GetChapterId(_currentChapterIndex);
            Dispatcher.Dispatch(new CampaignEvent(CampaignEvent.UPDATE_CHAPTER, chapterId));
            Dispatcher.Dispatch(new CampaignEvent(CampaignEvent.UPDATE_MISSION, missionId));
            Dispatcher.Dispatch(new CampaignEvent(CampaignEvent.TARGET_MISSION, missionId));
            Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.TEAM_SELECTION));
        }

        private void OnNotEnoughEnergyClick(int a)
        {
            // Stored for OnQuickBuyPopupStarted, which runs once the popup sequence starts.
            _selectedCurrencyItemId = ItemIdHelper.ENERGY_ID;
            PopupManager.instance.PushSequence(7, 5, 1, 7, OnQuickBuyPopupStarted);
        }

        private void OnQuickBuyPopupStarted(AbstractPopupView popup)
        {
            // The cast assumes the sequence pushed in OnNotEnoughEnergyClick opens a
            // BuyQuickItemPopup. Any other popup type throws here.
            BuyQuickItemPopup quickBuyPopup = (BuyQuickItemPopup)popup;

            quickBuyPopup.SetPopup(_selectedCurrencyItemId);
        }

        private void OnClaimRewardClicked(int a)
        {
            Debug.Log("OPEN POP UP, one day ^^");
        }

        private void OnClearButtonClick(int a)
        {
            // The mission and the chapter are dispatched before the clear popup sequence is
            // pushed.
            Dispatcher.Dispatch(new CampaignEvent(CampaignEvent.UPDATE_MISSION, GetMissionId()));
            Dispatcher.Dispatch(new CampaignEvent(CampaignEvent.UPDATE_CHAPTER, GetChapterId(_currentChapterIndex)));
            PopupManager.instance.PushSequence(6, 5, 1, 6);
        }

        #endregion Button Callback

        #region Callback

        private void OnItemQuantitiesChanged(uint id, float delta)
        {
            // Redraws only while this state is active and the detailed tile is open, since
            // RefreshDetailedTile reads the carousel's current mission.
            if (_applicationStateHistoryModel.currentStateId == (int)ApplicationStateEnum.PVE_MISSION_CHOICE && _carrouselWidget.IsDetailedTileOpen())
            {
                RefreshDetailedTile();
            }
        }

        private void OnChapterSelectedChanged(uint chapterId)
        {
            // Chapter selections made while a chapter is being completed move the focus to that
            // chapter's first incomplete mission. All other selection changes, including the ones
            // this view dispatches, are ignored.
            if (_campaignModel.isLookingToCompleteChapter)
            {
                SetFirstUncompleteMission(chapterId);
                RefreshAll();
            }
        }

        private void MissionObjectifAnimationHandler()
        {
            // Shared by the detailed tile and every mission tile, so any finished objectives
            // animation plays the completion sequence.
            _chapterCompletionSequence.PlayForward(true);
        }

        #endregion Callback
    }
}
