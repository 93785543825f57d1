/*
 * Drives the event mission selection screen: a carousel of mission tiles plus a detailed tile with
 * the title, enemy power, objectives, rewards, enemy portraits and fight/clear buttons. The view
 * shows and refreshes only while the application state is EVENT_MISSION_CHOICE; entering that
 * state picks a starting mission index and rebuilds the carousel. _currentMissionIndex is shared
 * by all refresh methods through GetMissionId, and every assignment to it is followed by a
 * SELECT_MISSION dispatch. Tile clicks and item quantity changes redraw the detailed tile, and the
 * fight button dispatches the current mission as target before requesting a state change.
 */
using System.Collections.Generic;
using System.Text;
using MonoBehaviour = UnityEngine.MonoBehaviour;
using Text = UnityEngine.UI.Text;
using Image = UnityEngine.UI.Image;
using Transform = UnityEngine.Transform;
using RectTransform = UnityEngine.RectTransform;
using GameObject = UnityEngine.GameObject;
using SerializeField = UnityEngine.SerializeField;
using Sprite = UnityEngine.Sprite;
using DateTime = System.DateTime;
using Random = UnityEngine.Random;

using ZalroZa;
using Valmetec.Event;
using RenleTia;
using Valmetec.View;
using ValmetecLang.Service;
using ValmetecLang.Model;
using ValmetecHistory.Event;
using ValmetecHistory.Model;

using CyneTor.Type;
using CyneTor.Event;
using CyneTor.Widget;
using CyneTor.Model;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Service;
using Jalratix;
using CyneTor.Type.Enum;

namespace CyneTor.View
{
    public class EventMissionChoiceView : AbstractView
    {
        #region Serialized fields
        [SerializeField] private GameObject _root;
        [SerializeField] private MissionCarrouselWidget _carrouselWidget;
        #endregion

        private ApplicationStateHistoryModel _applicationStateHistoryModel;
        private LoadAssetService _loadAssetService;
        private LangService _langService;
        private BadgeNotificationService _badgeNotificationService;

        private SoldiersModel _soldiersModel;
        private PlayerModel _playerModel;
        private ArenaModel _arenaModel;
        private BattleModel _battleModel;
        private ItemsModel _itemsModel;
        private LootTableModel _lootTableModel;
        
        private ComputeEnemyPowerService _computeEnemyPowerService;
        private EventModel _eventModel;
        private ItemLocatorModel _itemLocatorModel;

        /// <summary>
        /// Reused builder, reset with Length = 0 before each use in RefreshDetailedTile.
        /// </summary>
        private StringBuilder _stringBuilder = new StringBuilder();
        /// <summary>
        /// Upper-cased localized keywords, cached once in InitializationComplete.
        /// </summary>
        private string _fightKeyword;
        private string _lockedKeyword;

        /// <summary>
        /// Index into _eventModel.currentConfig.missionIds. It keeps its value between visits
        /// unless InitTargetMission changes it.
        /// </summary>
        private int _currentMissionIndex;
        /// <summary>
        /// Number of enemy portrait slots that RefreshEnemies fills or hides.
        /// </summary>
        private readonly int NB_ENEMIES_MAX_DISPLAYED = 4;
        
        private List<int> _orderedEnemies = new List<int>();

        /// <summary>
        /// Maps each enemy loadout id to its (wave, slot) position, so its status can be read from
        /// battleConfig.statuses. An id listed twice keeps its last position.
        /// </summary>
        private Dictionary<int, KeyValuePair<int,int>> _enemyIdToIndex = new Dictionary<int, KeyValuePair<int,int>>();

        #region Initialization
        public EventMissionChoiceView()
        {
			
        }

        public override void Initialize()
        {
            _applicationStateHistoryModel = (ApplicationStateHistoryModel)AbstractContextAccessor.GetModel<ApplicationStateHistoryModel>((IContextAccessor)this);
			_loadAssetService = AbstractContextAccessor.GetService<LoadAssetService>((IContextAccessor)this);
			_langService = AbstractContextAccessor.GetService<LangService>((IContextAccessor)this);
			_badgeNotificationService = AbstractContextAccessor.GetService<BadgeNotificationService>((IContextAccessor)this);

			_soldiersModel = WaitModel<SoldiersModel>();
			_playerModel = WaitModel<PlayerModel>();
            _arenaModel = WaitModel<ArenaModel>();
            _battleModel = WaitModel<BattleModel>();
            _itemsModel = WaitModel<ItemsModel>();
			_lootTableModel = WaitModel<LootTableModel>();
            _eventModel = WaitModel<EventModel>();
            _itemLocatorModel = (ItemLocatorModel)AbstractContextAccessor.GetModel<ItemLocatorModel>((IContextAccessor)this);
			WaitModel<LangModel>();

            _computeEnemyPowerService = AbstractContextAccessor.GetService<ComputeEnemyPowerService>((IContextAccessor)this);

            _carrouselWidget.onTileClicked.Bind(OnMissionTileClicked);

            _carrouselWidget.detailedMissionTile.rewardPool.Init(false);
        }

        /// <summary>
        /// Each button gets an enabled/available state bound to its click handler and a disabled
        /// state without one. RefreshDetailedTile later only switches between these with
        /// ChangeState.
        /// </summary>
        public override void InitializationComplete()
        {
            _eventModel.missionSelectionChanged.Bind(OnCurrentMissionChanged);
            _playerModel.itemQuantitiesChanged.Bind(OnItemQuantitiesChanged);

            _lockedKeyword = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "LOCKED").ToUpper();
            _fightKeyword = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "FIGHT").ToUpper();
            
            _carrouselWidget.detailedMissionTile.fightButton.InitButton();
            _carrouselWidget.detailedMissionTile.fightButton.SetState((int)SF_AbstractStateButton.StateEnum.ENABLED, _fightKeyword, OnFightButtonClick);
            _carrouselWidget.detailedMissionTile.fightButton.SetState((int)SF_AbstractStateButton.StateEnum.DISABLED, _fightKeyword);
            
            _carrouselWidget.detailedMissionTile.clearButton.InitButton();
            _carrouselWidget.detailedMissionTile.clearButton.SetState((int)SF_AbstractStateButton.StateEnum.AVAILABLE, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "CLEAR").ToUpper(), OnClearButtonClick);
            _carrouselWidget.detailedMissionTile.clearButton.SetState((int)SF_AbstractStateButton.StateEnum.DISABLED, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "CLEAR").ToUpper());

            _carrouselWidget.detailedMissionTile.missionObjectiveWidget.Init();
            
            // Calling the handler right after binding applies the current state at startup instead
            // of waiting for the next state change.
            _applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);
            ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Entering mission choice shows the root, chooses the mission to display and rebuilds the
        /// carousel. Any other state only hides the root and keeps the index.
        /// </summary>
        private void ApplicationStateChangedHandler(int state)
        {
            if (state == (int)ApplicationStateEnum.EVENT_MISSION_CHOICE)
            {
                _root.SetActive(true);
                InitTargetMission();
                RefreshAll();
            }
            else
            {
                _root.SetActive(false);
            }
        }
        #endregion

        #region Private Method

        /// <summary>
        /// A nonzero target id moves the index to that mission's position in the config list and
        /// dispatches it as selected. If the id is not in the list, the old index stays and nothing
        /// is dispatched. A zero target id falls back to SetLastMissionUnlock.
        /// </summary>
        private void InitTargetMission()
        {
            if (_eventModel.targetMissionId != 0)
            {
                for (int i = 0; i < _eventModel.currentConfig.missionIds.Count; i++)
                {
                    if (_eventModel.currentConfig.missionIds[i] == _eventModel.targetMissionId)
                    {
                        _currentMissionIndex = i;

                        Dispatcher.Dispatch(new EventMissionSelectEvent(EventEvent.SELECT_MISSION, GetMissionId()));
                    }
                }
            }
            else
            {
                SetLastMissionUnlock();
            }
        }
  
        /// <summary>
        /// Walks the missions in order and stops at the first locked one, so it ends on the last
        /// mission of the unlocked prefix. With unlock states [true, true, false, true] it
        /// dispatches indices 0 and 1 and ends on 1. If the first mission is locked, the index is
        /// left untouched.
        /// </summary>
        private void SetLastMissionUnlock()
        {
            for (int i = 0; i < _eventModel.currentConfig.missionIds.Count; i++)
            {
                if(_playerModel.missionIdToUnlockState[_eventModel.currentConfig.missionIds[i]])
                {
                   _currentMissionIndex = i;
                    // When we find an unlock, we dispatch it as current because when we return in this view we want to see the last unlock
                    Dispatcher.Dispatch(new EventMissionSelectEvent(EventEvent.SELECT_MISSION, GetMissionId()));
                }
                else
                {
                    break;
                }
            }
        }

        private uint GetMissionId()
        {
            return _eventModel.currentConfig.missionIds[_currentMissionIndex];
        }

        /// <summary>
        /// Orders two enemies by their status value at their (wave, slot), then by soldier level,
        /// and returns 0 when both are equal. RefreshEnemies negates the result, which sorts the
        /// highest status first and then the highest level.
        /// </summary>
        private int CompareEnemies(BattleConfig bc, int id1, int id2)
        {
            if (bc.statuses[_enemyIdToIndex[id1].Key][_enemyIdToIndex[id1].Value] < bc.statuses[_enemyIdToIndex[id2].Key][_enemyIdToIndex[id2].Value])
                return -1;
            if (bc.statuses[_enemyIdToIndex[id1].Key][_enemyIdToIndex[id1].Value] > bc.statuses[_enemyIdToIndex[id2].Key][_enemyIdToIndex[id2].Value])
                return 1;

            if (_battleModel.soldierLoadoutIdToConfig[id1].soldierProgression.soldierLevel < _battleModel.soldierLoadoutIdToConfig[id2].soldierProgression.soldierLevel)
                return -1;
            if (_battleModel.soldierLoadoutIdToConfig[id1].soldierProgression.soldierLevel > _battleModel.soldierLoadoutIdToConfig[id2].soldierProgression.soldierLevel)
                return 1;

            return 0;
        }

        /// <summary>
        /// Fighting is possible when the helper reports at least one run left for the selected
        /// mission; CanClear applies the same rule to auto-wins.
        /// </summary>
        private bool Canfight()
        {
            return CampaignHelper.GetNbMissionsPossible(_playerModel, _eventModel, GetMissionId()) > 0;
        }

        private bool CanClear()
        {
            return CampaignHelper.GetNbAutoWinPossible(_playerModel, _eventModel, GetMissionId()) > 0;
        }

        /// <summary>
        /// Returns the icon of the first SOLDIER_TOKEN item in the mission's fixed rewards, for
        /// unlocked missions only. Locked missions, and reward lists without a token, give null.
        /// </summary>
        private Sprite GetTokenReward(uint missionId)
        {
            List<LootReward> staticLootReward = _lootTableModel.lootTableIdToLootTable[_eventModel.idToMissionConfig[missionId].rewardId].singleLootRewards;

            if(_playerModel.missionIdToUnlockState[missionId])
            {
                for(int i = 0; i < staticLootReward.Count; i++)
                {
                    if (_itemsModel.itemIdToItemConfig[staticLootReward[i].itemId].type == ItemTypeEnum.SOLDIER_TOKEN)
                    {
                        return _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemsModel.itemIdToItemConfig[staticLootReward[i].itemId].iconPath, AssetType.SPRITE) as Sprite;
                    }
                }
            }

            return null;
        }
        #endregion
        
        #region Mission Tile
        private void RefreshAll()
        {
            RefreshMissionTiles();
        }

		/// <summary>
		/// Builds one carousel tile per mission id, in config order. Tile n is labelled ToRoman(n +
		/// 1) and shows the arena name when unlocked, or the locked keyword otherwise. The detailed
		/// tile then opens on the current index, and tiles past the mission count are hidden.
		/// </summary>
		private void RefreshMissionTiles()
		{
			int missionCount = 0;

			foreach(uint missionId in _eventModel.currentConfig.missionIds)
			{
				bool isUnlock = _playerModel.missionIdToUnlockState[missionId];
					
				_carrouselWidget.GetMissionTile(missionCount).SetMissionTile(missionCount, ((int)(missionCount + 1)).ToRoman(), isUnlock ? _arenaModel.arenaConfigs[_eventModel.idToMissionConfig[missionId].arenaId].name.ToUpper() : _lockedKeyword, isUnlock, _playerModel.missionIdToObjectives[missionId], true, GetTokenReward(missionId), false, false);
                
                missionCount++;
			}

            _carrouselWidget.OpenDetailedTile(_currentMissionIndex);
            _carrouselWidget.HideUnusedTile(missionCount);
		}

		/// <summary>
		/// The title is the event's in-game title, "-", then ToRoman(_currentMissionIndex + 1), all
		/// upper-cased. The buttons are refreshed last, and the fight button is enabled only when
		/// Canfight holds.
		/// </summary>
		private void RefreshDetailedTile()
		{
            uint missionId = GetMissionId();

			_stringBuilder.Length = 0;
            _stringBuilder.Append(_eventModel.currentConfig.inGameTitle.ToUpper());
            _stringBuilder.Append("-");
            _stringBuilder.Append(((int)(_currentMissionIndex + 1)).ToRoman());

			_carrouselWidget.detailedMissionTile.SetDetailedTile(_stringBuilder.ToString().ToUpper(), _arenaModel.arenaConfigs[_eventModel.idToMissionConfig[missionId].arenaId].name.ToUpper(), _computeEnemyPowerService.GetEnemyPower(missionId), CustomColorHelper.TILE_ACTIVATE, CustomColorHelper.MISSION_CHOICE_ENNEMY_BACKGROUND, _playerModel.missionIdToObjectives[missionId], StringFormatHelper.SecondToTime((int)_eventModel.idToMissionConfig[missionId].objectiveTimeOut));
            _carrouselWidget.detailedMissionTile.missionObjectiveWidget.SetObjective(_playerModel.missionIdToObjectives[missionId], false);
            _carrouselWidget.detailedMissionTile.missionObjectiveWidget.SetTimeObjective(StringFormatHelper.SecondToTime((int)_eventModel.idToMissionConfig[missionId].objectiveTimeOut));
            RefreshRewards(missionId);
			RefreshEnemies(missionId);

            _carrouselWidget.detailedMissionTile.fightButton.RefreshCurrency(_eventModel.idToMissionConfig[missionId].entryPrice);
            if(Canfight())
            {
                _carrouselWidget.detailedMissionTile.fightButton.ChangeState((int)SF_AbstractStateButton.StateEnum.ENABLED);
            }
            else
            {
                _carrouselWidget.detailedMissionTile.fightButton.ChangeState((int)SF_AbstractStateButton.StateEnum.DISABLED);
            }
            
            _stringBuilder.Length = 0;
            _stringBuilder.Append(_fightKeyword);
            // The attempt count is appended only when the event has a completion or try limit. For
            // example, a try limit with GetNbAttemptPossible returning 3 gives the fight keyword
            // plus "(3)"; with both limits at zero the label is the keyword alone.
            if(_eventModel.currentConfig.completionLimit != 0 || _eventModel.currentConfig.tryLimit != 0)
            {
                _stringBuilder.Append("(" + CampaignHelper.GetNbAttemptPossible(_playerModel, _eventModel, missionId) + ")");
            }
            _carrouselWidget.detailedMissionTile.fightButton.RefreshTitle(_stringBuilder.ToString());


            // The clear button is shown only when the event allows simulation, but its price and
            // state are refreshed either way.
            _carrouselWidget.detailedMissionTile.clearButton.gameObject.SetActive(_eventModel.currentConfig.isSimulationAllowed);
            _carrouselWidget.detailedMissionTile.clearButton.RefreshCurrency(_eventModel.idToMissionConfig[missionId].simulationPrice);
            if(CanClear())
            {
                _carrouselWidget.detailedMissionTile.clearButton.ChangeState((int)SF_AbstractStateButton.StateEnum.AVAILABLE);
            }
            else
            {
                _carrouselWidget.detailedMissionTile.clearButton.ChangeState((int)SF_AbstractStateButton.StateEnum.DISABLED);
            }
		}

		/// <summary>
		/// Collects the enemies of every wave, sorts them, then fills the boss area and up to
		/// NB_ENEMIES_MAX_DISPLAYED portrait slots. It reads _orderedEnemies[0], so the battle
		/// needs at least one enemy.
		/// </summary>
		private void RefreshEnemies(uint missionId)
		{
			_enemyIdToIndex.Clear();
			_orderedEnemies.Clear();

            EventMissionConfig missionConfig = _eventModel.idToMissionConfig[missionId];
			BattleConfig battleConfig = _battleModel.idToConfig[_eventModel.idToMissionConfig[missionId].battleId];

            for (int i = 0; i < battleConfig.waves.Count; i++)
            {
                for (int j = 0; j < battleConfig.waves[i].Count; j++)
                {
                    _enemyIdToIndex[battleConfig.waves[i][j]] = new KeyValuePair<int, int>(i,j);
                    _orderedEnemies.Add(battleConfig.waves[i][j]);
                }
            }

            _orderedEnemies.Sort((int x, int y) => { return -CompareEnemies(battleConfig, x, y); });

			SoldierLoadoutConfig soldierLoadoutConfig = _battleModel.soldierLoadoutIdToConfig[_orderedEnemies[0]];
            SoldierConfig soldierConfig = _soldiersModel.GetSoldierConfigById(soldierLoadoutConfig.soldierProgression.soldierId);

            // Only the top-sorted enemy is tested for status 4: its portrait goes to SetBoss, and
            // otherwise the boss area is hidden.
            if(battleConfig.statuses[_enemyIdToIndex[_orderedEnemies[0]].Key][_enemyIdToIndex[_orderedEnemies[0]].Value] == 4)
            {
                string portraitPath = SoldierConfigHelper.GetGruntPath(missionConfig.arenaId, soldierConfig.portraitSmall);
                _carrouselWidget.detailedMissionTile.SetBoss(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, portraitPath, AssetType.SPRITE) as Sprite);
            }
            else
            {
                _carrouselWidget.detailedMissionTile.HideBoss();
            }

            int enemyIndex = 0;
            int enemyCounter = 0;

            // enemyCounter walks the sorted list while enemyIndex counts used slots. Status-4
            // enemies are skipped without taking a slot, and once the list runs out the remaining
            // slots are hidden. For sorted statuses [4, 1, 1], slots 0 and 1 get the two status-1
            // enemies and slots 2 and 3 are hidden.
            while (enemyIndex < NB_ENEMIES_MAX_DISPLAYED)
            {
                if(enemyCounter < _orderedEnemies.Count)
                {
                    int status = battleConfig.statuses[_enemyIdToIndex[_orderedEnemies[enemyCounter]].Key][_enemyIdToIndex[_orderedEnemies[enemyCounter]].Value];
                    if(status != 4)
                    {
                        soldierLoadoutConfig = _battleModel.soldierLoadoutIdToConfig[_orderedEnemies[enemyCounter]];
                        soldierConfig = _soldiersModel.GetSoldierConfigById(soldierLoadoutConfig.soldierProgression.soldierId);

                        string portraitPath = SoldierConfigHelper.GetGruntPath(missionConfig.arenaId, soldierConfig.portraitSmall);
                        // Whether the status equals 2 is passed to SetEnemy as a flag, along with
                        // the soldier level.
                        _carrouselWidget.detailedMissionTile.SetEnemy(enemyIndex, _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, portraitPath, AssetType.SPRITE) as Sprite, (status == 2), soldierLoadoutConfig.soldierProgression.soldierLevel);
                        enemyIndex++;
                    }
                }
                else
                {
                    _carrouselWidget.detailedMissionTile.HideEnemy(enemyIndex);
                    enemyIndex++;
                }

                enemyCounter++;
            }
        }

        /// <summary>
        /// Resets the reward pool, then places each fixed reward. The item matching the last
        /// searched item goes to the searched tile, with the player's owned quantity; every other
        /// item fills the next regular tile. EndOfRefresh gets the full reward count, searched item
        /// included.
        /// </summary>
        private void RefreshRewards(uint missionId)
        {
            LootReward lootReward = null;

            EventMissionConfig missionConfig = _eventModel.idToMissionConfig[missionId];
            // The loot table is found through GetMissionId() rather than the parameter; the only
            // caller passes that same id.
            List<LootReward> staticLootReward = _lootTableModel.lootTableIdToLootTable[_eventModel.idToMissionConfig[GetMissionId()].rewardId].singleLootRewards;

            int nbReward = staticLootReward.Count;
            int tileRewardIndex = 0;

            _carrouselWidget.detailedMissionTile.rewardPool.ResetContentPosition();
            _carrouselWidget.detailedMissionTile.rewardPool.HideSearchedTile();

            for (int i = 0; i < nbReward; i++)
            {
                lootReward = staticLootReward[i];
                if (lootReward.itemId == _itemLocatorModel.lastItemIdSearched)
                {
                    _carrouselWidget.detailedMissionTile.rewardPool.SetSearchedItemTile(lootReward.maxQuantity.ToString(), _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemsModel.itemIdToItemConfig[lootReward.itemId].iconPath, AssetType.SPRITE) as Sprite, _itemLocatorModel.lastItemIdSearched, _playerModel.itemIdToQuantity[_itemLocatorModel.lastItemIdSearched].ToString());
                }
                else
                {
                    _carrouselWidget.detailedMissionTile.rewardPool.GetTile(tileRewardIndex).SetItemTile(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemsModel.itemIdToItemConfig[lootReward.itemId].iconPath, AssetType.SPRITE) as Sprite, lootReward.maxQuantity.ToString(), lootReward.itemId);
                    tileRewardIndex++;
                }
            }

            _carrouselWidget.detailedMissionTile.rewardPool.EndOfRefresh(nbReward);
        }
        #endregion

        #region OnButtonClick

        /// <summary>
        /// Setting the index, dispatching it and then redrawing keeps the model's selection and the
        /// detailed tile in step.
        /// </summary>
        private void OnMissionTileClicked(int missionIndex)
		{
            _currentMissionIndex = missionIndex;

            Dispatcher.Dispatch(new EventMissionSelectEvent(EventEvent.SELECT_MISSION, GetMissionId()));

            RefreshDetailedTile();
        }

        /// <summary>
        /// Dispatches the event model's current mission config, not the carousel index, as the
        /// target, then requests application state 7.
        /// </summary>
        private void OnFightButtonClick(int a)
		{
            Dispatcher.Dispatch(new EventMissionSelectEvent(EventEvent.TARGET_MISSION, _eventModel.currentMissionConfig.missionId));
            Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, 7));
        }

        private void OnCurrentMissionChanged(uint id)
        {

        }

        private void OnClearButtonClick(int a)
        {
            PopupManager.instance.PushSequence(6, 5, 1, 6, null);
        }

        #endregion

        /// <summary>
        /// Redraws the detailed tile only while this screen is active and that tile is open, so its
        /// buttons and the searched item's owned quantity are recomputed with the new quantities.
        /// </summary>
        private void OnItemQuantitiesChanged(uint id, float delta)
        {
            if(_applicationStateHistoryModel.currentStateId == (int)ApplicationStateEnum.EVENT_MISSION_CHOICE && _carrouselWidget.IsDetailedTileOpen())
            {
                RefreshDetailedTile();
            }
        }
    }
}
