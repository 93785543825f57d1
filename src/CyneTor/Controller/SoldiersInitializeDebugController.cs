/*
 * Sets up a test battle from the "JSON/MissionDebug" asset. It gives every soldier config a fresh
 * progression, applies the level, rank, gear level and equipped state listed for each player
 * entry, and then recomputes the stats of every soldier. It stores a TEST-mode tactic built from
 * the listed soldiers and orders, selects the battle and mission by id, applies the order
 * selection and attaches order prerequisites. Finally it marks the player model READY. The
 * soldiers, battle and campaign models must already be loaded, since they are only read by id
 * here.
 */
using System;
using System.Collections.Generic;
using ZalroZa;
using RenleTia;
using Valmetec.Controller;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Parser;
using CyneTor.Service;
using CyneTor.Type;
using UnityEngine;

namespace CyneTor.Controller
{
	public class SoldiersInitializeDebugController : AbstractController
	{
		protected CampaignModel _campaignModel;
		protected BattleModel _battleModel;
		protected PlayerModel _playerModel;
		protected OrdersModel _ordersModel;
		protected SoldiersModel _soldiersModel;

		private LoadAssetService _loadAssetService;
		private ObserverService _observerService;

		public SoldiersInitializeDebugController ()
		{
		}

		public override void CreationComplete ()
		{
			_campaignModel = AbstractContextAccessor.GetModel<CampaignModel> (this);
			_battleModel = AbstractContextAccessor.GetModel<BattleModel> (this);
			_playerModel = AbstractContextAccessor.GetModel<PlayerModel> (this);
			_ordersModel = AbstractContextAccessor.GetModel<OrdersModel> (this);
			_soldiersModel = AbstractContextAccessor.GetModel<SoldiersModel> (this);

			_loadAssetService = AbstractContextAccessor.GetService<LoadAssetService> (this);
			_observerService = AbstractContextAccessor.GetService<ObserverService> (this);
		}

		public override void Reset ()
		{
		}

		public override void Execute ()
		{
			TextAsset missionDebug = _loadAssetService.LoadTextAsset (AssetBundlesHelper.GAMEDATA_ASSETS, "JSON/MissionDebug");
			var json = Json.Parser.JSON.CreateFromText (missionDebug.text);
			var players = json.ToJSONList ("player");
			List<uint> ids = new List<uint> ();

			// Every soldier config gets a new progression, which replaces any earlier one, so
			// progression keys match soldier config ids.
			foreach (var item in _soldiersModel.soldierConfigs.Values) {
				_playerModel.soldierIdToSoldierProgression [item.id] = new SoldierProgression (item);
			}

			for (int i = 0; i < players.Count; i++) {
				var id = players [i].ToUInt (SoldierProgressionParser.ID);
				// An id that is not a soldier id is tried as a referenceId: the first config whose
				// referenceId equals the id's decimal text supplies the real id. If none matches,
				// the id stays as it was read.
				if (!_playerModel.soldierIdToSoldierProgression.ContainsKey (id)) {
					foreach (var key in _playerModel.soldierIdToSoldierProgression.Keys) {
						if (id.ToString () == _soldiersModel.soldierConfigs [key].referenceId) {
							id = _soldiersModel.soldierConfigs [key].id;
							break;
						}
					}
				}

				SoldierProgression soldierProgression = _playerModel.soldierIdToSoldierProgression [id];
				// Fields missing from the entry keep the values the new progression started with.
				if (players [i].fields.ContainsKey (SoldierProgressionParser.LEVEL)) {
					soldierProgression.soldierLevel = players [i].ToInt (SoldierProgressionParser.LEVEL);
				}
				if (players [i].fields.ContainsKey (SoldierProgressionParser.RANK)) {
					soldierProgression.rank = players [i].ToInt (SoldierProgressionParser.RANK);
				}
				if (players [i].fields.ContainsKey (SoldierProgressionParser.MOD_LEVEL)) {
					soldierProgression.gearLevel = players [i].ToInt (SoldierProgressionParser.MOD_LEVEL);
				}
				bool equipped = players [i].fields.ContainsKey (SoldierProgressionParser.EQUIPPED) && players [i].ToBoolean (SoldierProgressionParser.EQUIPPED);
				if (equipped) {
					// Sets the low MOD_SLOT_COUNT + 1 bits: with a slot count of 3, (1 << 4) - 1
					// is 15, binary 1111.
					soldierProgression.slotEquipped = ((1 << (SoldiersModel.MOD_SLOT_COUNT + 1)) - 1);
				}

				// The tactic lists soldiers in the order the JSON lists them.
				ids.Add (soldierProgression.soldierId);
			}

			// Runs after the JSON values are applied, so each stat starts from a copy of the raw
			// stat and then takes the progression into account.
			foreach (var item in _playerModel.soldierIdToSoldierProgression.Values) {
				_playerModel.soldierIdToCalculatedStat [item.soldierId] = new Stat (_soldiersModel.soldierConfigs [item.soldierId].rawStat);
				item.UpdateStat (_playerModel.soldierIdToCalculatedStat [item.soldierId], _soldiersModel.soldierConfigs [item.soldierId]);
			}

			_playerModel.selectedGameModeEnum = GameModeEnum.TEST;
			PlayerTactic playerTactic = new PlayerTactic ();
			// The order ids go into the tactic and also, further down, into the orders model's
			// selection.
			playerTactic.selectedOrderIds = json.ToUIntList ("orders").ToArray ();
			playerTactic.selectedSoldierIds = ids;
			_playerModel.gameModeToPlayerTactic [_playerModel.selectedGameModeEnum] = playerTactic;

			_battleModel.currentConfig = _battleModel.idToConfig [json.ToInt ("battleId")];
			// waveCount follows the chosen battle config.
			_battleModel.waveCount = _battleModel.currentConfig.waves.Count;
			_campaignModel.currentMissionConfig = _campaignModel.missionIdToMissionConfig [json.ToUInt ("missionId")];

			// Must come before AttachOrderPrerequisites, which reads selectedIds.
			_ordersModel.SetOrdersSelection (playerTactic.selectedOrderIds);

			AttachOrderPrerequisites ();

			_playerModel.InitSorting ();

			_playerModel.state = Valmetec.Model.ModelState.READY;
		}

		/// <summary>
		/// Returns early when there is no observer service. Otherwise, if either of the first two
		/// selected orders has the id checked below, it aims the registered AgainOrderPrerequisite
		/// at that slot (slot 0 wins when both match), attaches it and locks that slot. selectedIds
		/// needs at least two entries.
		/// </summary>
		private void AttachOrderPrerequisites ()
		{
			if (_observerService == null) {
				return;
			}

			// Again
			if (_ordersModel.selectedIds [0] == 3u || _ordersModel.selectedIds [1] == 3u) {
				AgainOrderPrerequisite prerequisite = _observerService.observers [_observerService.IndexOf<AgainOrderPrerequisite> ()] as AgainOrderPrerequisite;
				prerequisite.orderIndex = _ordersModel.selectedIds [0] == 3u ? 0 : 1;
				_observerService.AttachObserver<AgainOrderPrerequisite> (prerequisite);

				_ordersModel.Lock (prerequisite.orderIndex, true);
			}
		}
	}
}
