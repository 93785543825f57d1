/*
 * Drives the screen where the player picks a team of soldiers and a set of orders before a
 * campaign or event mission. The root is shown only in the two pick-team-orders application
 * states. Entering either state records the current mission, asks for trainable info and rebuilds
 * everything from the saved tactic for the selected game mode. Clicks on grid tiles call
 * AddToTeam, and clicks on selected tiles call RemoveToTeam or SwitchLeader. Each of these updates
 * the slot map _team, the running power total and the leader, then dispatches team and leader
 * through SaveCurrentConfig. The fight button is enabled only when the entry price is affordable,
 * the filled order count equals PlayerModel.ORDER_MAX_COUNT and the team is not empty.
 */
#region

using System.Collections.Generic;
using System.Text;
using Assets.Source.Parser;
using Jalratix;
using ZalroZa;
using Valmetec.View;
using Valmetec.Event;
using ValmetecHistory.Event;
using ValmetecHistory.Model;
using ValmetecLang.Model;
using ValmetecLang.Service;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Tool;
using CyneTor.Type;
using CyneTor.Widget;
using UnityEngine;
using UnityEngine.UI;
using CyneTor.Type.Enum;

#endregion

namespace CyneTor.View
{
	public class PickTeamOrderView : AbstractView
	{
		/// <summary>
		/// State indices passed to the order and fight buttons' SetState and ChangeState; the fight
		/// button gets its click handler only under STATE_VALID.
		/// </summary>
		private const int STATE_FILLED = 0;
		private const int STATE_EMPTY = 1;
		private const int STATE_VALID = 3;
		private const int STATE_DISABLE = 1;
		/// <summary>
		/// Sequence id handed to PopupManager when an order slot is clicked.
		/// </summary>
		private const int POPUP_ORDER_PICKING = 11;

		[SerializeField]
		private GameObject _root;

		[SerializeField]
		private GridLayoutGroup _selectionLayout;

		[SerializeField]
		private SwitchPanelWidget _filterSwitchPanel;

		[SerializeField]
		private SF_TitlePriceButton _fightButton;

		[SerializeField]
		private CustomText _noResultsText;

		[SerializeField]
		private CustomText _teamPowerText;

		[SerializeField]
		private CustomText _enemyPowerText;

		[SerializeField]
		private GameObject _teamPowerParent;

		[SerializeField]
		private GameObject _enemyPowerParent;

		[SerializeField]
		private GameObject _enemyWarningSign;

		[SerializeField]
		private ClickablePortraitPoolWidget _portraitPool;

		[SerializeField]
		private DoubleTitleHeaderWidget _headerTitleWidget;

		[SerializeField]
		private SF_SelectOrderButton[] _orderButtons;

		[SerializeField]
		private PickSoldierSelectedWidget[] _selectedSoldierTiles;

		private LoadAssetService _loadAssetService;
		private ComputeEnemyPowerService _computeEnemyPowerService;
		private CheckSoldierUpgradeService _checkSoldierUpgradeService;
		private LangService _langService;

		private SoldiersModel _soldiersModel;
		private PlayerModel _playerModel;
		private OrdersModel _ordersModel;
		private CampaignModel _campaignModel;
		private EventModel _eventModel;
		private ItemsModel _itemsModel;
		private ApplicationStateHistoryModel _applicationStateHistoryModel;
		private bool _enoughOrderSelected;
		private readonly StringBuilder _stringbuilder = new StringBuilder();
		/// <summary>
		/// Maps each soldier id on the team to the index of the selected-soldier tile that shows
		/// it; its Count caps AddToTeam and gates the fight button.
		/// </summary>
		private readonly Dictionary<uint, int> _team = new Dictionary<uint, int>();
		/// <summary>
		/// Sum of the power of team soldiers, kept up by AddToTeam and RemoveToTeam and rebuilt
		/// from zero in SetTeamFromCache.
		/// </summary>
		private int _totalTeamPower;
		/// <summary>
		/// Soldier id of the team leader; 0 means no leader, which is the value SwitchLeader,
		/// AddToTeam and SetTeamFromCache test against.
		/// </summary>
		private uint _currentLeader;
		/// <summary>
		/// After InitializationComplete this holds the graphics under the enemy power parent, which
		/// RefreshTeamsPower recolours white or red.
		/// </summary>
		private Graphic[] _enemyPowerGraphics;
		private ClickablePortraitWidget _portraitInModification;
		/// <summary>
		/// Mission whose name, enemy power and entry price the screen shows, taken from the event
		/// or campaign model on entering a pick state.
		/// </summary>
		private AbstractMissionConfig _currentSelectedMission;

		// Init
		public override void Initialize()
		{
			_applicationStateHistoryModel = GetModel<ApplicationStateHistoryModel>();
			_loadAssetService = GetService<LoadAssetService>();
			_langService = GetService<LangService>();
			_computeEnemyPowerService = GetService<ComputeEnemyPowerService>();
			_checkSoldierUpgradeService = GetService<CheckSoldierUpgradeService>();

			_soldiersModel = WaitModel<SoldiersModel>();
			_playerModel = WaitModel<PlayerModel>();
			_ordersModel = WaitModel<OrdersModel>();
			_itemsModel = WaitModel<ItemsModel>();
			_campaignModel = WaitModel<CampaignModel>();
			_eventModel = WaitModel<EventModel>();
			WaitModel<LangModel>();

			_portraitPool.Init();

			_noResultsText.color = CustomColorHelper.CLEAR_BLUE;
		}

		public override void InitializationComplete()
		{
			// Binds
			_playerModel.soldierIdsSorted.Bind(RefreshPickableSoldierGrid);
			// selectedOrdersChanged passes the game mode and saved order ids, which
			// RefreshOrderIcon turns into filled or empty slots.
			_playerModel.selectedOrdersChanged.Bind(RefreshOrderIcon);
			_playerModel.itemQuantitiesChanged.Bind(OnItemQuantitiesChanged);

			for (int i = 0; i < _orderButtons.Length; i++)
			{
				_orderButtons[i].SetIndice(i);
				_orderButtons[i].InitButton();
				// State
				_orderButtons[i].SetState(STATE_FILLED, OnOrderButtonClick);
				// Text
				_stringbuilder.Length = 0;
				// Label is the localised ORDER text upper-cased, a space and the one-based slot
				// number, so button index 0 shows that word followed by 1.
				_stringbuilder.Append(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "ORDER").ToUpper());
				_stringbuilder.Append(" ");
				_stringbuilder.Append(i + 1);
				_orderButtons[i].RefreshText(_stringbuilder.ToString());
			}

			// Init
			_fightButton.InitButton();
			string fightString = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "FIGHT").ToUpper();
			// Both states share the same label, but STATE_DISABLE is registered with a null
			// handler, so a disabled fight button triggers nothing.
			_fightButton.SetState(STATE_VALID, fightString, OnFightButtonClick);
			_fightButton.SetState(STATE_DISABLE, fightString, null);
			_fightButton.ChangeState(STATE_VALID);

			// Filtering
			_filterSwitchPanel.InitSwitchs();
			// Switch 0 shows every soldier; switches 1 to 3 carry the tank, support and DPS icons
			// from the layer configs and filter by that role.
			_filterSwitchPanel.SetSwitch(0, FilterByAll);
			_filterSwitchPanel.SetSwitch(1, _loadAssetService.LoadSpriteAsset(_soldiersModel.layerConfigs[SoldierLayerHelper.ROLE_TANK].icon), FilterByTank);
			_filterSwitchPanel.SetSwitch(2, _loadAssetService.LoadSpriteAsset(_soldiersModel.layerConfigs[SoldierLayerHelper.ROLE_SUPPORT].icon), FilterBySupport);
			_filterSwitchPanel.SetSwitch(3, _loadAssetService.LoadSpriteAsset(_soldiersModel.layerConfigs[SoldierLayerHelper.ROLE_DPS].icon), FilterByDPS);

			// Add Click event on team selection tiles
			for (int i = 0; i < _selectedSoldierTiles.Length; i++)
			{
				// Every selected tile routes its upgrade button, tile click and leader chip to the
				// handlers that edit the team.
				_selectedSoldierTiles[i].InitWidget(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "UPGRADE").ToUpper());
				_selectedSoldierTiles[i].onUpgradeButtonClicked.Bind(UpgradeSoldierHandler);
				_selectedSoldierTiles[i].onTileClicked.Bind(RemoveToTeam);
				_selectedSoldierTiles[i].onLeaderChipClicked.Bind(SwitchLeader);
			}

			// Power
			_enemyPowerGraphics = _teamPowerParent.GetComponentsInChildren<Graphic>();
			for (int i = 0; i < _enemyPowerGraphics.Length; ++i)
			{
				_enemyPowerGraphics[i].color = CustomColorHelper.ACTIVE_BLUE;
			}
			_enemyPowerGraphics = _enemyPowerParent.GetComponentsInChildren<Graphic>();

			_playerModel.trainableInfoUpdated.Bind(TrainableInfoUpdatedHandler);
			_applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);
			// Applies the current state at once so the view is correct if it is created while
			// already in a pick state.
			ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);
		}

		private void ApplicationStateChangedHandler(int state)
		{
			// Any state other than the campaign or event pick state hides the root and leaves team
			// data untouched.
			if (state == (int) ApplicationStateEnum.CAMPAIGN_PICK_TEAM_ORDERS || state == (int) ApplicationStateEnum.EVENT_PICK_TEAM_ORDERS)
			{
				_root.SetActive(true);
				if (state == (int) ApplicationStateEnum.EVENT_PICK_TEAM_ORDERS)
					_currentSelectedMission = _eventModel.currentMissionConfig;
				else
					_currentSelectedMission = _campaignModel.currentMissionConfig;

				// Requests trainable info; the trainableInfoUpdated binding reruns
				// SetTeamFromCache when the model reports it.
				Dispatcher.Dispatch(new ValmetecEvent(SoldierEvent.TRAINABLE_INFO));
				RefreshAll();
			}
			else
			{
				_root.SetActive(false);
			}
		}

		// ---------- DATA UPDATE ----------

		private void TrainableInfoUpdatedHandler()
		{
			SetTeamFromCache();
		}

		private void AddToTeam(uint soldierID)
		{
			// Both lookups use dictionary indexers, so a soldier with no progression or config
			// throws KeyNotFoundException.
			var currentProgression = _playerModel.soldierIdToSoldierProgression[soldierID];
			var currentConfig = _soldiersModel.soldierConfigs[soldierID];

			// In event mode, counts the CLASS gatings this soldier fits; for example two FIT
			// gatings give 2, which shows the marker in yellow, one gives green and zero hides the
			// marker.
			int numberNeeded = 0;
			if (_playerModel.selectedGameModeEnum == GameModeEnum.EVENT)
			{
				for (int i = 0; i < _eventModel.currentMissionConfig.gatingConfigs.Count; i++)
				{
					if (_eventModel.currentMissionConfig.gatingConfigs[i].type == GatingTypeEnum.CLASS)
					{
						numberNeeded += EventHelper.SoldierMatchesGating(currentProgression, _eventModel.currentMissionConfig.gatingConfigs[i], _soldiersModel.soldierConfigs) == EventHelper.GatingResultType.FIT ? 1 : 0;
					}
				}
			}

			// Only adds while a tile is free; when the team is full nothing is added, but the
			// fight button and saved config still refresh.
			if (_team.Count < _selectedSoldierTiles.Length)
			{
				Sprite leaderIcon = null;
				bool isLeader = false;
				if (currentConfig.isLeader)
				{
					// Leader-capable soldiers show the icon of their second trait, yet count as
					// leader only if ABILITY_LEADER_ONE is unlocked for them.
					leaderIcon = _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, currentConfig.traits[1].icon, AssetType.SPRITE) as Sprite;
					isLeader = _playerModel.HasSoldierUnlockable(UnlockableTypeEnum.ABILITY_LEADER_ONE, currentProgression.soldierId);
				}

				// Places the soldier in the lowest-index tile that IsTileUsed reports free.
				_team[currentConfig.id] = GetFirstTeamSlot();

				// The upgrade flag is true only when the trainable map exists and the soldier is
				// either marked trainable there or upgradable of any type.
				_selectedSoldierTiles[_team[currentConfig.id]].SetPickSoldierSelectedTile(
					currentConfig.firstName.ToUpper(),
					currentConfig.secondName.ToUpper(), _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, currentConfig.portraitLarge, AssetType.SPRITE) as Sprite,
					currentProgression,
					leaderIcon,
					CustomColorHelper.PUR_WHITE,
					isLeader,
					_playerModel.soldierIdToTrainable != null && (((_playerModel.soldierIdToTrainable.ContainsKey(currentConfig.id) ? _playerModel.soldierIdToTrainable[currentConfig.id] : false) || _checkSoldierUpgradeService.IsSoldierUpgradable(currentConfig.id, (int)CheckSoldierUpgradeService.UPGRADE_TYPE.ALL))),
					numberNeeded > 0,
					numberNeeded > 1 ? CustomColorHelper.SUN_YELLOW : CustomColorHelper.VALID_GREEN
				);

				// A new leader takes the role only if none is set; otherwise its chip is turned
				// off and the current leader stays.
				if (isLeader)
				{
					if (_currentLeader == 0)
					{
						SwitchLeader(currentConfig.id);
					}
					else
					{
						_selectedSoldierTiles[_team[currentConfig.id]].SetLeaderChip(false);
					}
				}

				// The grid refresh follows the _team update so the picked soldier drops out of the
				// pickable list.
				_totalTeamPower += currentProgression.power;
				RefreshPickableSoldierGrid();
				RefreshTeamsPower();
			}

			RefreshFightButtonState();
			SaveCurrentConfig();
		}

		private void RemoveToTeam(uint soldierID)
		{
			// In campaign mode the clear call receives whether the chapter is HARD; event mode
			// always passes false.
			if (_playerModel.selectedGameModeEnum == GameModeEnum.CAMPAIGN)
				_selectedSoldierTiles[_team[soldierID]].ClearPickSoldierSelectedTile(_campaignModel.currentChapterConfig.type == MissionTypeEnum.HARD);
			else
				_selectedSoldierTiles[_team[soldierID]].ClearPickSoldierSelectedTile(false);

			// The tile is cleared first, and SetFirstPotentialLeader scans tiles rather than _team
			// when the removed soldier was the leader.
			_team.Remove(soldierID);

			if (soldierID == _currentLeader)
			{
				SetFirstPotentialLeader();
			}

			RefreshPickableSoldierGrid();
			// Subtracts the soldier's progression power, mirroring the addition in AddToTeam.
			_totalTeamPower -= _playerModel.soldierIdToSoldierProgression[soldierID].power;
			RefreshTeamsPower();
			RefreshFightButtonState();
			SaveCurrentConfig();
		}

		/// <summary>
		/// Both the old and the new leader must be keys in _team, since their tile index is read
		/// from it; the old chip is turned off before the new one is lit, then the choice is saved.
		/// </summary>
		private void SwitchLeader(uint soldierID)
		{
			if (_currentLeader != 0)
			{
				_selectedSoldierTiles[_team[_currentLeader]].SetLeaderChip(false);
			}

			_currentLeader = soldierID;
			_selectedSoldierTiles[_team[_currentLeader]].SetLeaderChip(true);
			SaveCurrentConfig();
		}


		/// <summary>
		/// Resets the leader, then promotes the first used tile in tile order whose soldier is
		/// leader-capable with ABILITY_LEADER_ONE unlocked. If tile 0 holds a non-leader and tile 1
		/// a qualifying leader, tile 1's soldier is chosen; if none qualify, _currentLeader stays
		/// 0.
		/// </summary>
		private void SetFirstPotentialLeader()
		{
			_currentLeader = 0;
			for (int i = 0; i < _selectedSoldierTiles.Length; i++)
			{
				if (_selectedSoldierTiles[i].IsTileUsed())
				{
					var soldierConfig = _soldiersModel.soldierConfigs[_selectedSoldierTiles[i].GetSoldierID()];
					if (soldierConfig.isLeader && _playerModel.HasSoldierUnlockable(UnlockableTypeEnum.ABILITY_LEADER_ONE, soldierConfig.id))
					{
						SwitchLeader(_selectedSoldierTiles[i].GetSoldierID());
						return;
					}
				}
			}
		}

		/// <summary>
		/// Returns the first unused tile index, or -1 when every tile is used; AddToTeam calls it
		/// only after checking _team.Count against the tile count.
		/// </summary>
		private int GetFirstTeamSlot()
		{
			for (int i = 0; i < _selectedSoldierTiles.Length; i++)
			{
				if (!_selectedSoldierTiles[i].IsTileUsed())
				{
					return i;
				}
			}

			return -1;
		}

		// ---------- PICKABLE SOLDIER FILTERING ----------

		private void FilterSoldierListByJob(uint roleId)
		{
			// The view only dispatches the filter request; the grid redraws when soldierIdsSorted
			// fires its bound callback.
			Dispatcher.Dispatch(new FilterPlayerSoldiersEvent(FilterPlayerSoldiersEvent.FILTER_PICK_TEAM, roleId, true));
		}

		private void FilterByAll(int a)
		{
			Dispatcher.Dispatch(new FilterPlayerSoldiersEvent(FilterPlayerSoldiersEvent.FILTER_PICK_TEAM, null, true));
		}

		private void FilterByTank(int a)
		{
			FilterSoldierListByJob(SoldierLayerHelper.ROLE_TANK);
		}

		private void FilterBySupport(int a)
		{
			FilterSoldierListByJob(SoldierLayerHelper.ROLE_SUPPORT);
		}

		private void FilterByDPS(int a)
		{
			FilterSoldierListByJob(SoldierLayerHelper.ROLE_DPS);
		}

		// ---------- TEAM, ORDERS ----------

		private void SetTeamFromCache()
		{
			// Rebuilds _team, the power total, the tiles and the leader from the saved tactic of
			// the current game mode; the indexer throws if that mode has no tactic.
			PlayerTactic currentTeamSelection = _playerModel.gameModeToPlayerTactic[_playerModel.selectedGameModeEnum];
			SoldierConfig currentConfig;
			SoldierProgression currentSoldierProgression;

			_currentLeader = currentTeamSelection.leaderSoldierId;

			// Clear everything before affecting
			_totalTeamPower = 0;
			_team.Clear();

			// Every tile is cleared before refilling so stale soldiers from a previous mode or
			// mission never remain.
			for (int i = 0; i < _selectedSoldierTiles.Length; i++)
			{
				if (_playerModel.selectedGameModeEnum == GameModeEnum.CAMPAIGN)
					_selectedSoldierTiles[i].ClearPickSoldierSelectedTile(_campaignModel.currentChapterConfig.type == MissionTypeEnum.HARD);
				else
					_selectedSoldierTiles[i].ClearPickSoldierSelectedTile(false);
			}

			foreach (var selectedID in currentTeamSelection.selectedSoldierIds)
			{
				currentSoldierProgression = _playerModel.soldierIdToSoldierProgression[selectedID];

				currentConfig = _soldiersModel.soldierConfigs[selectedID];
				int numberNeeded = 0;
				// Every non-CLASS gating must be FIT here, so a saved soldier who no longer meets
				// the event's gatings is left out of the team and the power total.
				bool soldierFit = true;
				if (_playerModel.selectedGameModeEnum == GameModeEnum.EVENT)
				{
					for (int y = 0; y < _eventModel.currentMissionConfig.gatingConfigs.Count; y++)
					{
						if (_eventModel.currentMissionConfig.gatingConfigs[y].type == GatingTypeEnum.CLASS)
						{
							numberNeeded += EventHelper.SoldierMatchesGating(currentSoldierProgression, _eventModel.currentMissionConfig.gatingConfigs[y], _soldiersModel.soldierConfigs) == EventHelper.GatingResultType.FIT ? 1 : 0;
						}
						else
						{
							soldierFit &= EventHelper.SoldierMatchesGating(currentSoldierProgression, _eventModel.currentMissionConfig.gatingConfigs[y], _soldiersModel.soldierConfigs) == EventHelper.GatingResultType.FIT;
						}
					}
				}

				if (soldierFit)
				{
					Sprite leaderIcon = null;
					bool isLeader = false;
					if (currentConfig.isLeader)
					{
						leaderIcon = _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, currentConfig.traits[1].icon, AssetType.SPRITE) as Sprite;
						isLeader = _playerModel.HasSoldierUnlockable(UnlockableTypeEnum.ABILITY_LEADER_ONE, currentSoldierProgression.soldierId);
					}

					// Slots are taken in the order of the saved ids, so soldiers keep their saved
					// positions when tiles start empty.
					_team[currentSoldierProgression.soldierId] = GetFirstTeamSlot();

					_selectedSoldierTiles[_team[currentConfig.id]].SetPickSoldierSelectedTile(
					currentConfig.firstName.ToUpper(),
					currentConfig.secondName.ToUpper(), _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, currentConfig.portraitLarge, AssetType.SPRITE) as Sprite,
					currentSoldierProgression,
					leaderIcon,
					CustomColorHelper.PUR_WHITE,
					isLeader,
					_playerModel.soldierIdToTrainable != null && (((_playerModel.soldierIdToTrainable.ContainsKey(currentConfig.id) ? _playerModel.soldierIdToTrainable[currentConfig.id] : false) || _checkSoldierUpgradeService.IsSoldierUpgradable(currentConfig.id, (int)CheckSoldierUpgradeService.UPGRADE_TYPE.ALL))),
					numberNeeded > 0,
					numberNeeded > 1 ? CustomColorHelper.SUN_YELLOW : CustomColorHelper.VALID_GREEN );

					_totalTeamPower += currentSoldierProgression.power;

					// The leader chip is lit only for the saved leader id; any other
					// leader-capable soldier gets its chip turned off.
					if (isLeader)
					{
						if (currentConfig.id == _currentLeader)
						{
							_selectedSoldierTiles[_team[currentConfig.id]].SetLeaderChip(true);
						}
						else
						{
							_selectedSoldierTiles[_team[currentConfig.id]].SetLeaderChip(false);
						}
					}
				}
			}

			// Check first load 
			if (currentTeamSelection.selectedOrderIds == null || currentTeamSelection.selectedOrderIds.Length == 0 || currentTeamSelection.selectedOrderIds[0] == 0)
			{
				// When no orders are saved or the first id is 0, default order ids are parsed from
				// the Player_Config JSON and written into the tactic.
				var playerResource = _loadAssetService.LoadTextAsset(AssetBundlesHelper.GAMEDATA_ASSETS, "JSON/Data/Player_Config");
				uint[] defaultConfig = null;
				PlayerConfigParser.Parse(playerResource.text, ref defaultConfig);
				currentTeamSelection.selectedOrderIds = defaultConfig;
			}

			// If the saved leader did not make it into the team, for example because event gatings
			// excluded them, the first qualifying tiled soldier is promoted.
			if (_currentLeader != 0 && !_team.ContainsKey(_currentLeader))
			{
				SetFirstPotentialLeader();
			}

			RefreshOrderIcon(_playerModel.selectedGameModeEnum, currentTeamSelection.selectedOrderIds);
		}

		private void RefreshAll()
		{
			// SetTeamFromCache runs first so _team and _totalTeamPower are current before the
			// fight button and power texts read them.
			SetTeamFromCache();
			FilterByAll(0);
			RefreshFightButtonState();
			RefreshTeamsPower();
			RefreshMissionName();
		}

		private void RefreshMissionName()
		{
			// Subtitle is the localised CAMPAIGN and MISSION words plus the mission name,
			// upper-cased as a whole.
			_stringbuilder.Length = 0;
			_stringbuilder.Append(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "CAMPAIGN"));
			_stringbuilder.Append(" : ");
			_stringbuilder.Append(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "MISSION"));
			_stringbuilder.Append(" ");
			_stringbuilder.Append(_currentSelectedMission.name);
			_headerTitleWidget.SetSubTitle(_stringbuilder.ToString().ToUpper());
		}

		/// <summary>
		/// Walks the sorted pick-team ids and fills pool tiles with soldiers not already on the
		/// team. In event mode, soldierFit requires FIT on every non-CLASS gating, and couldFit
		/// records COULD_FIT on any of them. couldFit selects the upgrade click handler instead of
		/// the add handler.
		/// </summary>
		private void RefreshPickableSoldierGrid()
		{
			SoldierProgression currentProgression;
			int poolIndex = 0;
			for (int i = 0; i < _playerModel.pickTeamSortedSoldierIds.Count; i++)
			{
				currentProgression = _playerModel.soldierIdToSoldierProgression[_playerModel.pickTeamSortedSoldierIds[i]];

				int numberNeeded = 0;
				bool couldFit = false;
				bool soldierFit = true;
				if (_playerModel.selectedGameModeEnum == GameModeEnum.EVENT)
				{
					for (int y = 0; y < _eventModel.currentMissionConfig.gatingConfigs.Count; y++)
					{
						if (_eventModel.currentMissionConfig.gatingConfigs[y].type == GatingTypeEnum.CLASS)
						{
							numberNeeded += EventHelper.SoldierMatchesGating(currentProgression, _eventModel.currentMissionConfig.gatingConfigs[y], _soldiersModel.soldierConfigs) == EventHelper.GatingResultType.FIT ? 1 : 0;
						}
						else
						{
							couldFit |= EventHelper.SoldierMatchesGating(currentProgression, _eventModel.currentMissionConfig.gatingConfigs[y], _soldiersModel.soldierConfigs) == EventHelper.GatingResultType.COULD_FIT;
							soldierFit &= EventHelper.SoldierMatchesGating(currentProgression, _eventModel.currentMissionConfig.gatingConfigs[y], _soldiersModel.soldierConfigs) == EventHelper.GatingResultType.FIT;
						}
					}
				}

				if (!_team.ContainsKey(currentProgression.soldierId) && soldierFit)
				{
					// poolIndex counts only the tiles filled, so they stay packed from index 0 and
					// EndOfRefresh receives the number used.
					_portraitInModification = _portraitPool.GetTile(poolIndex, couldFit ? (System.Action<uint>)OnCouldFitSoldierTileClicked : (System.Action<uint>)OnPickableSoldierTileClicked);
					_portraitInModification.SetPickSoldierTile(
						_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _soldiersModel.GetSoldierConfigById(currentProgression.soldierId).portraitSmall, AssetType.SPRITE) as Sprite,
						currentProgression,
						_itemsModel.itemIdToItemConfig[_soldiersModel.soldierConfigs[currentProgression.soldierId].weapons[0].weaponId].name.ToUpper(),
						numberNeeded > 0,
						numberNeeded > 1 ? CustomColorHelper.SUN_YELLOW : CustomColorHelper.VALID_GREEN );
					_portraitInModification.SetCouldFit(couldFit);
					poolIndex++;
					_portraitInModification.GetComponent<TutorialElementView>().SetRef(currentProgression.soldierId);
				}
			}

			_portraitPool.EndOfRefresh(poolIndex);
			// The no-results text shows exactly when no tile was filled.
			_noResultsText.gameObject.SetActive(poolIndex == 0);
		}

		/// <summary>
		/// For example, team 1200 against enemy 1500 shows the warning and tints the enemy graphics
		/// red, while 1500 or more turns them white and hides it.
		/// </summary>
		private void RefreshTeamsPower()
		{
			_teamPowerText.text = StringFormatHelper.LargeNumberFormat(_totalTeamPower);
			int enemyPower = _computeEnemyPowerService.GetEnemyPower(_currentSelectedMission.missionId);
			_enemyPowerText.text = StringFormatHelper.LargeNumberFormat(enemyPower);
			var color = _totalTeamPower >= enemyPower ? CustomColorHelper.PUR_WHITE : CustomColorHelper.ALERT_RED;
			_enemyWarningSign.SetActive(_totalTeamPower < enemyPower);
			for (int i = 0; i < _enemyPowerGraphics.Length; ++i)
			{
				_enemyPowerGraphics[i].color = color;
			}
		}

		/// <summary>
		/// Reads one saved id per order button, so ordersSaved must be at least as long as
		/// _orderButtons; ids absent from the orders config leave that slot empty.
		/// </summary>
		private void RefreshOrderIcon(GameModeEnum gameMode, uint[] ordersSaved)
		{
			int numOrderSelected = 0;
			for (int i = 0; i < _orderButtons.Length; i++)
			{
				if (_ordersModel.idToConfig.ContainsKey(ordersSaved[i]))
				{
					_orderButtons[i].ChangeState(STATE_FILLED);
					_orderButtons[i].RefreshIcon(_ordersModel.idToConfig[ordersSaved[i]].sprite);
					numOrderSelected++;
				}
				else
				{
					_orderButtons[i].ChangeState(STATE_EMPTY);
				}
			}

			// Enough only when the filled count equals PlayerModel.ORDER_MAX_COUNT exactly.
			_enoughOrderSelected = numOrderSelected == PlayerModel.ORDER_MAX_COUNT;
			RefreshFightButtonState();
		}

		private void RefreshFightButtonState()
		{
			// Can activate fight button ?
			if (_playerModel.CanAfford(_currentSelectedMission.entryPrice.itemId, _currentSelectedMission.entryPrice.amount)
				&& _enoughOrderSelected && _team.Count > 0)
				_fightButton.ChangeState(STATE_VALID);
			else
				_fightButton.ChangeState(STATE_DISABLE);
			// Currency display refreshes whatever the enabled state, so the entry price is always
			// visible.
			_fightButton.RefreshCurrency(_currentSelectedMission.entryPrice);
		}

		// ---------- EVENTS ----------

		private void OnPickableSoldierTileClicked(uint soldierID)
		{
			// Plain pickable tiles add the soldier to the team.
			AddToTeam(soldierID);
		}

		private void OnCouldFitSoldierTileClicked(uint soldierID)
		{
			// Could-fit tiles open the soldier upgrade flow instead of adding.
			UpgradeSoldierHandler(soldierID);
		}

		// Button fight
		private void OnFightButtonClick(int a)
		{
			// Save config
			SaveCurrentConfig();

			// Saving happens before these dispatches; CAMPAIGN and NONE send the mission prepare
			// request, EVENT sends the event one, and the switch to DEPLOYMENT comes last.
			Dispatcher.Dispatch(new OrderEvent(OrderEvent.INIT_SELECTION));
			Dispatcher.Dispatch(new BattleEvent(BattleEvent.INITIALIZE_BATTLE));
			if (_playerModel.selectedGameModeEnum == GameModeEnum.CAMPAIGN || _playerModel.selectedGameModeEnum == GameModeEnum.NONE)
				Dispatcher.Dispatch(new NetworkEvent(NetworkEvent.MISSION_PREPARE));
			else if (_playerModel.selectedGameModeEnum == GameModeEnum.EVENT)
				Dispatcher.Dispatch(new NetworkEvent(NetworkEvent.EVENT_PREPARE));
			Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.DEPLOYMENT));
		}

		private void SaveCurrentConfig()
		{
			// The team list is built from tiles in tile order rather than from _team, so the
			// dispatched order matches the screen.
			List<uint> selectedId = new List<uint>();
			for (int i = 0; i < _selectedSoldierTiles.Length; i++)
			{
				if (_selectedSoldierTiles[i].IsTileUsed())
				{
					selectedId.Add(_selectedSoldierTiles[i].GetSoldierID());
				}
			}

			Dispatcher.Dispatch(new PickLeaderEvent(PickLeaderEvent.PICK_LEADER, _playerModel.selectedGameModeEnum, _currentLeader));
			Dispatcher.Dispatch(new PickTeamEvent(PickTeamEvent.PICK_TEAM, _playerModel.selectedGameModeEnum, selectedId));
		}

		// order 
		private void OnOrderButtonClick(int clickedButtonIndex)
		{
			// Records the clicked slot index in the orders model before the order picking sequence
			// is pushed.
			_ordersModel.currentSelectingOrderIndex = clickedButtonIndex;

			PopupManager.instance.PushSequence(
				POPUP_ORDER_PICKING,
				(int) ApplicationStateEnum.CAMPAIGN_PICK_TEAM_ORDERS, 
				(int) ApplicationStateEnum.ORDER_PICK, 
				(int) ApplicationStateEnum.PICK_ORDERS_TUTORIAL, 
				(a) => { });
		}

		private void OnItemQuantitiesChanged(uint id, float delta)
		{
			// Item changes only touch the fight button while one of the pick states is current.
			if (_applicationStateHistoryModel.currentStateId == (int) ApplicationStateEnum.CAMPAIGN_PICK_TEAM_ORDERS || _applicationStateHistoryModel.currentStateId == (int) ApplicationStateEnum.EVENT_PICK_TEAM_ORDERS)
			{
				RefreshFightButtonState();
			}
		}

		private void UpgradeSoldierHandler(uint soldierID)
		{
			// Saves the current team and leader before the soldier is selected and the state moves
			// to the soldier index.
			SaveCurrentConfig();
			Dispatcher.Dispatch(new SoldierEvent(SoldierEvent.SELECT_SOLDIER, soldierID));

			Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SOLDIER_INDEX));
		}

		private void OnDestroy()
		{
			// Unbinds the grid and order callbacks only while the grid callback is still
			// registered.
			if (_playerModel.soldierIdsSorted.HasCallback(RefreshPickableSoldierGrid))
			{
				_playerModel.soldierIdsSorted.Unbind(RefreshPickableSoldierGrid);
				_playerModel.selectedOrdersChanged.Unbind(RefreshOrderIcon);
			}
		}
	}
}
