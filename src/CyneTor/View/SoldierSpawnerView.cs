/*
 * Spawns one team's soldiers for a battle wave, tracks them as they come alive or die, and removes
 * them when the wave is cleaned. The battle model's state changes drive the flow: SOLDIER_SETUP
 * calls the subclass's ReadyToSpawnHandler, which is expected to call SpawnTeamSoldiers;
 * CLEAN_WAVE removes the team; BATTLE_RUNNING starts ability cooldowns. Each instantiated grunt
 * reports back through agentCreated and moduleAdded until all eight required modules exist. Once
 * every expected agent is ready, the soldiers are placed on arena spawn points by weapon range.
 * Per-wave counters and module lists live in fields, so the order SETUP, RUNNING, CLEAN matters.
 */
using UnityEngine;

using System.Collections.Generic;

using Valmetec.View;
using ZalroZa;
using RenleTia;

using CyneTor.Enum;
using CyneTor.Type;
using CyneTor.AiModule;
using CyneTor.Model;
using CyneTor.Helper;
using CyneTor.Event;
using CyneTor.AI.PostInitController;

using DeviceParams;

using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.AI.Controller;

namespace CyneTor.View
{
	public abstract class SoldierSpawnerView : AbstractView
	{
		protected Environment _environment;

		protected LoadAssetService _loadAssetService;

		protected ArenaModel _arenaModel;
		protected BattleModel _battleModel;
		protected PlayerModel _playerModel;
		protected SoldiersModel _soldiersModel;
		protected EventModel _eventModel;
		protected ConstantModel _constantModel;
		protected DeviceParamsModel _deviceParamsModel;

		/// <summary>
		/// Team name used to find this spawner's team in the environment; empty until a subclass
		/// assigns it, and every team lookup below compares against it.
		/// </summary>
		protected string _team = string.Empty;

		private int _deadAgentCount;
		private int _troopAgentCount;
		/// <summary>
		/// Number of troop entries expected to become agents; nulls and blue soldiers whose saved
		/// health is zero are subtracted during spawning, and AllModuleReadyHandler places the team
		/// once _troopAgentCount reaches it.
		/// </summary>
		private int _troopConfigSize;
		/// <summary>
		/// Used as a bitmask rather than a count: bit n is set once spawn point n is taken, so at
		/// most 32 spawn indices can be tracked.
		/// </summary>
		private int _occupiedSpawnCount;
		private int _countOfLivingAgent;
		private int _countOfCleanedAgent;

		private List<SoldierProgression> _currentTroop;

		/// <summary>
		/// These four lists collect the ready agents' modules for placement and battle start; they
		/// are filled across every spawn and only emptied in StartBattle.
		/// </summary>
		private List<AbilityModule> _startAbilities = new List<AbilityModule>();
		private List<WeaponModule> _weaponModules = new List<WeaponModule>();
		private List<LocomotionModule> _locomotionModules = new List<LocomotionModule>();
		private List<ArchetypeModule> _archetypeModules = new List<ArchetypeModule>();

		/// <summary>
		/// Next spawn index to hand out per weapon range; reset in SpawnTeamSoldiers and
		/// post-incremented by GetSpawnIndex.
		/// </summary>
		private Dictionary<WeaponRangeEnum, int> _startingPositions = new Dictionary<WeaponRangeEnum, int>();

		private static readonly int MEDIUM_RANGE_STARTING_POSITION = 3;
		private static readonly int LONG_RANGE_STARTING_POSITION = 6;

		/// <summary>
		/// Never assigned, so it keeps the default value 0: short-range soldiers start filling from
		/// spawn index 0.
		/// </summary>
		private static readonly int SHORT_RANGE_STARTING_POSITION;

		private static readonly string FX_HALO_ENABLE = "FX_Halo";
			
		public override void Initialize ()
		{
			_loadAssetService = this.GetService<LoadAssetService>();

			_arenaModel = WaitModel<ArenaModel>();
			_battleModel = WaitModel<BattleModel>();
			_playerModel = WaitModel<PlayerModel>();
			_soldiersModel = WaitModel<SoldiersModel>();
			_eventModel = WaitModel<EventModel>();
			_constantModel = WaitModel<ConstantModel>();
			_deviceParamsModel = WaitModel<DeviceParamsModel>();
		}

		public override void InitializationComplete()
		{
			_environment = EnvironmentManager.instance.GetEnvironment(0);
			_battleModel.battleStateChanged.Bind(BattleStateChangedHandler);
		}

		private void BattleStateChangedHandler(BattleStateEnum battleState) 
		{
			if (battleState == BattleStateEnum.SOLDIER_SETUP) 
			{
				ReadyToSpawnHandler();
				return;
			}

			if (battleState == BattleStateEnum.CLEAN_WAVE) 
			{
				CleanTeamAgents();
				return;
			}

			if (battleState == BattleStateEnum.BATTLE_RUNNING) 
			{
				StartBattle();
			}
		}

		protected abstract void ReadyToSpawnHandler();

		/// <summary>
		/// Resets the per-wave counters before anything is instantiated, because agents may report
		/// back through AgentCreatedHandler as soon as their controllers are set up.
		/// soldierIndexToCalculatedStat and allyIndexToStatIdToPercentage are read by troop index
		/// i, so they must be as long as the troop, skipped entries included.
		/// </summary>
		protected void SpawnTeamSoldiers (List<SoldierProgression> troop, Dictionary<uint, List<Buff>> soldierIdToPreBattleBuffs, List<Stat> soldierIndexToCalculatedStat, List<Dictionary<uint, float>> allyIndexToStatIdToPercentage = null)
		{
			_troopAgentCount = 0;
			_deadAgentCount = 0;
			_occupiedSpawnCount = 0;
			_troopConfigSize = troop.Count;
			_currentTroop = troop;

			_startingPositions[WeaponRangeEnum.SHORT] = SHORT_RANGE_STARTING_POSITION;
			_startingPositions[WeaponRangeEnum.MEDIUM] = MEDIUM_RANGE_STARTING_POSITION;
			_startingPositions[WeaponRangeEnum.LONG] = LONG_RANGE_STARTING_POSITION;
			
			// teamIndex is the environment position plus one, so the first team yields 1; it stays
			// 0 when no team name matches _team.
			int teamIndex = 0;
			for (int i = 0; i < _environment.NumTeams (); i++)
			{
				if (string.CompareOrdinal(_environment.GetTeamByIndex(i).name, _team) == 0)
				{
					teamIndex = i + 1;
					break;
				}
			}

			int soldierCount = _currentTroop.Count;
			for (int i = 0; i < soldierCount; i++) 
			{
				SoldierProgression soldierProgression = _currentTroop[i];

				if (soldierProgression == null)
				{
					// Null slots create no agent, so the expected size shrinks to keep the ready
					// check in AllModuleReadyHandler reachable.
					_troopConfigSize--;
					continue;
				}

				SoldierConfig soldierConfig = _soldiersModel.GetSoldierConfigById(soldierProgression.soldierId);
				string soldierName = soldierConfig.firstName;
				string soldierGruntPath = SoldierConfigHelper.GetGruntPath(_arenaModel.currentArena.id, soldierConfig.prefabLowPath);

				// A blue soldier whose saved health from an earlier wave is exactly 0 is left out
				// of this wave and not counted as expected.
				if (_team == TeamHelper.BLUE && _battleModel.agentNameToSoldierSaveData.ContainsKey(soldierName) && _battleModel.agentNameToSoldierSaveData[soldierName].health == 0)
				{
					_troopConfigSize--;
					continue;
				}

				GameObject gruntPrefab = _loadAssetService.LoadGameObjectAsset(AssetBundlesHelper.PREFABS_ASSETS, soldierGruntPath);
				// Only the first configured weapon is used; a soldier config with no weapons would
				// throw here.
				WeaponConfig weaponConfig = soldierConfig.weapons [0];
				GameObject weaponPrefab = _loadAssetService.LoadGameObjectAsset(AssetBundlesHelper.PREFABS_ASSETS, weaponConfig.prefabLowPath);
				GameObject weaponObj = GameObject.Instantiate (weaponPrefab, Vector3.zero, Quaternion.identity);
				GameObject gruntObj = GameObject.Instantiate (gruntPrefab, new Vector3 (0, 0, 0), Quaternion.identity);

				AgentController gruntController = gruntObj.GetComponent<AgentController> ();
				SoldierPostAgentCreationController soldierPostAgentCreationController = gruntObj.GetComponent<SoldierPostAgentCreationController>();
				soldierPostAgentCreationController.soldierConfig = soldierConfig;
				soldierPostAgentCreationController.preBattleBuffs = soldierIdToPreBattleBuffs.ContainsKey(soldierConfig.id) ? soldierIdToPreBattleBuffs[soldierConfig.id] : null;
				soldierPostAgentCreationController.archetypePath = soldierConfig.archetypePath;
				soldierPostAgentCreationController.soldierCalculatedStat = soldierIndexToCalculatedStat[i];
				soldierPostAgentCreationController.statIdToPercentage = allyIndexToStatIdToPercentage != null ? allyIndexToStatIdToPercentage[i] : null;
				soldierPostAgentCreationController.soldierProgression = _currentTroop[i];
				soldierPostAgentCreationController.weaponSmartObjectController = weaponObj.GetComponent<SmartObjectController> ();
				soldierPostAgentCreationController.weapon = weaponConfig;
				soldierPostAgentCreationController.weaponFx = _soldiersModel.weaponFxConfigs[weaponConfig.weaponFxId];
				soldierPostAgentCreationController.activeAbilityEnabled = _playerModel.HasSoldierUnlockable(UnlockableTypeEnum.ABILITY_ACTIVE_ONE, soldierConfig.id);
				soldierPostAgentCreationController.passiveAbilityEnabled = _playerModel.HasSoldierUnlockable(UnlockableTypeEnum.ABILITY_PASSIVE_ONE, soldierConfig.id);
				// bool.Parse accepts only "True" or "False" (any case) and throws on other text or
				// a missing key.
				soldierPostAgentCreationController.fxHaloEnable = bool.Parse(_deviceParamsModel.parameters[FX_HALO_ENABLE]);

				SoldierFeedbackAgentCreationController soldierFeedbackAgentCreationController = gruntObj.GetComponent<SoldierFeedbackAgentCreationController>();
				// Appends the current wave index, so a feedback name "Scout" becomes "Scout (2)"
				// on wave 2.
				soldierFeedbackAgentCreationController.characterName += " (" + _battleModel.waveIndex + ")";
				// Only the first ACTIVE ability supplies the feedback sprite; the loop stops after
				// it.
				for (int abilityConfigCount = soldierConfig.abilityConfigs.Count, j = 0; j < abilityConfigCount; j++) 
				{
					if (soldierConfig.abilityConfigs[j].mode == AbilityModeEnum.ACTIVE) 
					{
						soldierFeedbackAgentCreationController.characterAbilitySprite = _loadAssetService.LoadAsset (AssetBundlesHelper.UI_ASSETS, soldierConfig.abilityConfigs[j].spritePath, AssetType.SPRITE) as Sprite;
						break;
					}
				}

				gruntObj.name = soldierName;
				gruntController.teamIndex = teamIndex;
				// Creation continues asynchronously in AgentCreatedHandler once the controller has
				// built its agent.
				gruntController.agentCreated.Bind (AgentCreatedHandler);
			}
		}

		private void AgentCreatedHandler (Agent agent) 
		{
			// Adds the agent to this spawner's team unless it already belongs to it, so repeated
			// notifications do not add duplicates.
			Team team = _environment.GetTeamByName (_team);

			if (agent.team == null || agent.team.name != _team || team.agents.IndexOf(agent) < 0) 
			{
				team.Add(agent);
			}

			HealthModule healthModule = agent.GetModule<HealthModule> ();
			ArchetypeModule tagsModule = agent.GetModule<ArchetypeModule> ();
			AbilityModule abilityModule = agent.GetModule<AbilityModule> ();
			WeaponModule weaponModule = agent.GetModule<WeaponModule> ();
			FeedbackModule feedbackModule= agent.GetModule<FeedbackModule> ();
			StatusModule statusModule = agent.GetModule<StatusModule> ();
			BlackboardModule blackboardModule = agent.GetModule<BlackboardModule> ();
			LocomotionModule locomotionModule = agent.GetModule<LocomotionModule>();

			// If any required module is still missing, the agent is revisited on every later
			// moduleAdded until all are present.
			if (healthModule == null || 
				tagsModule == null ||
				abilityModule == null ||
				weaponModule == null ||
				feedbackModule == null ||
				statusModule == null ||
				blackboardModule == null ||
				locomotionModule == null) 
			{
				agent.moduleAdded.Bind (AgentModuleAddedHandler);
				return;
			}

			AllModuleReadyHandler (agent);
		}

		/// <summary>
		/// Runs after each module addition; once all eight are present it unbinds itself first, so
		/// AllModuleReadyHandler runs only once for the agent.
		/// </summary>
		private void AgentModuleAddedHandler (Agent agent, AbstractModule module) 
		{
			if (agent.GetModule<HealthModule> () != null && 
				agent.GetModule<ArchetypeModule> () != null && 
				agent.GetModule<AbilityModule> () != null && 
				agent.GetModule<WeaponModule> () != null && 
				agent.GetModule<FeedbackModule> () != null && 
				agent.GetModule<StatusModule> () != null && 
				agent.GetModule<BlackboardModule> () != null &&
				agent.GetModule<LocomotionModule>() != null) 
			{
				agent.moduleAdded.Unbind (AgentModuleAddedHandler);
				AllModuleReadyHandler(agent);
			}
		}

		/// <summary>
		/// Counts the agent as ready, restores carried-over health, registers its modules and tags
		/// it SLEEP; the last expected agent triggers placement.
		/// </summary>
		private void AllModuleReadyHandler (Agent agent) 
		{
			_troopAgentCount++;

			HealthModule healthModule = agent.GetModule<HealthModule> ();
			healthModule.killed.Bind (AgentKilledHandler);

			if (agent.team.name == TeamHelper.BLUE && _battleModel.agentNameToSoldierSaveData.ContainsKey(agent.actor.gameObject.name))
			{
				float health = _battleModel.agentNameToSoldierSaveData[agent.actor.gameObject.name].health;
				// Saved health is raised by a fraction of max health and capped at max: saved 40,
				// max 100 and a constant of 0.25 give min(40 + 25, 100) = 65.
				health = Mathf.Min(health + healthModule.maxHealth * _constantModel.idToConstant[ConstantIdHelper.NEXT_WAVE_SOLDIER_HEAL_PERCENT], healthModule.maxHealth);
				healthModule.SetHealth(health);
			}

			_startAbilities.Add (agent.GetModule<AbilityModule> ());
			_weaponModules.Add (agent.GetModule<WeaponModule> ());
			_locomotionModules.Add(agent.GetModule<LocomotionModule>());
			ArchetypeModule archetypeModule = agent.GetModule<ArchetypeModule>();
			archetypeModule.AddTag(TagHelper.SLEEP);
			_archetypeModules.Add(archetypeModule);

			Dispatcher.Dispatch(new AgentEvent(AgentEvent.AGENT_IS_READY){targetAgent = agent});

			// Exact equality means placement happens once, when the final expected agent becomes
			// ready.
			if (_troopAgentCount == _troopConfigSize) 
			{
				PlaceTeamSoldiers ();
				return;
			}
		}
		
		/// <summary>
		/// Places every collected weapon owner in ascending maxRange order, so closer-range
		/// soldiers claim their preferred spawn points first and longer-range ones fall back when
		/// theirs are full.
		/// </summary>
		private void PlaceTeamSoldiers() 
		{
			int teamSize = _weaponModules.Count;
			//从近到远排个序
			_weaponModules.Sort((a, b) =>
				{
					return a.weapon.maxRange.CompareTo(b.weapon.maxRange);
				});

			for (int i = 0; i < teamSize; i++) 
			{				
				int spawnIndex = GetSpawnIndex (_weaponModules [i].weapon.range);
				// Each agent's spawn index is published, applied to both the actor's stored
				// position and its transform, marked in the occupancy mask and written to the
				// blackboard.
				Dispatcher.Dispatch (new RegisterSpawnEvent (RegisterSpawnEvent.REGISTER_SPAWN, _weaponModules [i].owner.id, spawnIndex));

				Vector3 spawnPosition = GetSpawnPosition (spawnIndex);
				LocomotionModule locomotionModule = _weaponModules [i].owner.GetModule<LocomotionModule> ();
				locomotionModule.owner.actor.position = spawnPosition;
				locomotionModule.owner.actor.transform.position = spawnPosition;

				_occupiedSpawnCount |= 1 << spawnIndex;
				BlackboardModule blackboardModule = _weaponModules [i].owner.GetModule<BlackboardModule> ();
				blackboardModule.data.Set (BlackboardHelper.SPAWN_INDEX, spawnIndex);				
			}

			// TROOP_READY is sent only after every soldier has a position.
			Dispatcher.Dispatch (new BattleEvent (BattleEvent.TROOP_READY));
		}

		/// <summary>
		/// Takes the next index for the given range and post-increments that range's counter. While
		/// the index is occupied or beyond the arena's spawn positions, it drops to the next lower
		/// WeaponRangeEnum value and asks again, recursively; the loop stops checking once the
		/// range value reaches 0. Example with 8 spawn positions and three long-range soldiers:
		/// they get 6, then 7, then 8 is out of range, so the third falls back to the medium
		/// counter and gets 3 if free.
		/// </summary>
		private int GetSpawnIndex (WeaponRangeEnum weaponRange) 
		{
			int spawnIndex = _startingPositions[weaponRange]++;

			while (((_occupiedSpawnCount & (1 << spawnIndex)) != 0 || spawnIndex >= _arenaModel.spawnPositions.Count) && weaponRange > 0) 
			{
				spawnIndex = GetSpawnIndex (--weaponRange);
			}

			return spawnIndex;			
		}

		/// <summary>
		/// Red spawns mirror the arena's points across the x axis, with the height forced to 0: (2,
		/// 1, 5) becomes (-2, 0, 5).
		/// </summary>
		private Vector3 GetSpawnPosition (int index) 
		{
			Vector3 spawnPosition = _arenaModel.spawnPositions [index];
			if (_team == TeamHelper.RED) 
			{
				spawnPosition = new Vector3 (spawnPosition.x * -1f, 0f, spawnPosition.z);
			}

			return spawnPosition;
		}

		/// <summary>
		/// Every death is announced; when the deaths reach the number of ready agents, the whole
		/// troop is reported dead.
		/// </summary>
		private void AgentKilledHandler (HealthModule healthModule) 
		{
			Dispatcher.Dispatch (new AgentEvent (AgentEvent.AGENT_IS_DEAD){agentId = healthModule.owner.id, targetAgent = healthModule.owner});

			if (++_deadAgentCount == _troopAgentCount) 
			{				
				Dispatcher.Dispatch (new BattleTeamEvent (BattleEvent.TROOP_IS_DEAD, _team));
			}
		}

		/// <summary>
		/// Builds a name like "Scout_T_4" from soldier name, team and spawn index.
		/// </summary>
		private string GetNameSoldier (string soldierName, int spawnIndex, string team)
		{
			return soldierName + "_" + team + "_" + spawnIndex;
		}

		/// <summary>
		/// Removes every team agent that is not also a referee, and reports TEAM_CLEANED once all
		/// of them have been removed, or at once when there are none.
		/// </summary>
		protected void CleanTeamAgents() 
		{
			List<Agent> agents = _environment.GetTeamByName (_team).agents;
			List<Agent> referees = _environment.GetJobByName (JobHelper.REFEREE).agents;
			List<Agent> livingAgents = new List<Agent> ();
			int agentCount = agents.Count;
			
			for (int i = 0; i < agentCount; i++)
			{
				if (referees.Contains(agents[i]) == false)
				{
					livingAgents.Add (agents [i]);
				}
			}

			_countOfLivingAgent = livingAgents.Count;
			_countOfCleanedAgent = 0;

			if (_countOfLivingAgent == 0)
			{				
				Dispatcher.Dispatch (new BattleTeamEvent (BattleEvent.TEAM_CLEANED, _team));
				return;
			}

			// The removal handler is bound before the destroy events go out, so removals that
			// happen during dispatch are still counted.
			_environment.agentRemoved.Bind (CleanAgentHandler);
			for (int i = 0; i < _countOfLivingAgent; i++)
			{
				Agent agent = livingAgents[i];
				Dispatcher.Dispatch (new AgentEvent (AgentEvent.DESTROY_AGENT) { targetAgent = agent });

				if (agent.team.name == TeamHelper.BLUE)
				{
					// Blue soldiers also have their data saved, which is what later waves read
					// back through agentNameToSoldierSaveData.
					Dispatcher.Dispatch (new AgentEvent (BattleEvent.SAVE_SOLDIER_DATA) { targetAgent = agent });
				}
			}
		}
		
		/// <summary>
		/// Counts every agentRemoved notification from the environment and unbinds itself when the
		/// count reaches the number of agents being cleaned.
		/// </summary>
		private void CleanAgentHandler (Agent agent) 
		{
			if (++_countOfCleanedAgent == _countOfLivingAgent)
			{
				_environment.agentRemoved.Unbind (CleanAgentHandler);
				Dispatcher.Dispatch (new BattleTeamEvent (BattleEvent.TEAM_CLEANED, _team));
			}
		}

		private void StartBattle ()
		{
			// Tags the agent found by the "Deployer" tag with DEPLOY, adding it only if it is not
			// already present.
			Agent deployerReferee = _environment.GetAgentByTag ("Deployer");
			ArchetypeModule deployerTagsModule = deployerReferee.GetModule<ArchetypeModule> ();
			if (deployerTagsModule.HasTag(TagHelper.DEPLOY) == false) 
			{
				deployerTagsModule.AddTag (TagHelper.DEPLOY);
			}

			_battleModel.timer.stopped.Bind (OnBattleTimedOut);

			for (int i = 0, count = _startAbilities.Count; i < count; i++)
			{
				_startAbilities[i].StartAbilitiesCooldowns();
			}
			// The module lists must be emptied here; otherwise the next wave's PlaceTeamSoldiers
			// would sort and move modules from this wave as well.
			_startAbilities.Clear ();
			_weaponModules.Clear();
			_locomotionModules.Clear();
			_archetypeModules.Clear();
		}

		private void OnBattleTimedOut(Timer obj)
		{
			Dispatcher.Dispatch(new BattleEvent(BattleEvent.BATTLE_TIMED_OUT));
		}

		/// <summary>
		/// Builds buffs from squad traits. DEFAULT traits need the TRAIT_ONE unlock; LEADER_PASSIVE
		/// traits need the leader unlock and the soldier must be the given leaderId. Only
		/// calculations triggered by an in-squad ally count, and they apply when the trigger layer
		/// is TARGET_TYPE_ALL or another soldier (never the owner) fits that layer. The buff then
		/// goes to the owner, to every squad member, or to every member fitting the trigger layer.
		/// Repeated matches append the same buff again.
		/// </summary>
		protected Dictionary<uint, List<Buff>> GetSoldierIdToTraitBuffs(List<SoldierProgression> currentTeam, uint ? leaderId = null)
		{
			Dictionary<uint, List<Buff>> soldierIdToBuffs = new Dictionary<uint, List<Buff>>();

			int currentTeamCount = currentTeam.Count;
			for (int i = 0; i < currentTeamCount; i++)
			{
				SoldierConfig currentConfig = _soldiersModel.GetSoldierConfigById(currentTeam[i].soldierId);

				int traitConfigsCount = currentConfig.traits.Count;
				for (int j = 0; j < traitConfigsCount; j++)
				{
					TraitConfig currentTrait = currentConfig.traits[j];

					if (currentTrait.type == TraitTypeEnum.DEFAULT && !_playerModel.HasSoldierUnlockable(UnlockableTypeEnum.TRAIT_ONE, currentConfig.id))
					{
						continue;
					}
					if (currentTrait.type == TraitTypeEnum.LEADER_PASSIVE && (!_playerModel.HasSoldierUnlockable(UnlockableTypeEnum.ABILITY_LEADER_ONE, currentConfig.id) || !leaderId.HasValue || leaderId.Value != currentConfig.id))
					{
						continue;
					}

					int calcConfigsCount = currentTrait.calcConfigs.Count;
					for (int k = 0; k < calcConfigsCount; k++)
					{
						TraitCalcConfig statConfig = currentTrait.calcConfigs[k];

						if (statConfig.triggerTypeId != TraitHelper.TRIGGER_TYPE_IN_SQUAD_ALLY)
						{
							continue;
						}

						bool traitsLayerFound = false;
						if (statConfig.triggerLayerId == TraitHelper.TARGET_TYPE_ALL)
						{
							traitsLayerFound = true;
						}
						else
						{
							for (int l = 0; l < currentTeamCount; l++)
							{
								if (i == l)
								{
									continue;
								}

								SoldierConfig secondaryConfig = _soldiersModel.GetSoldierConfigById(currentTeam[l].soldierId);

								if (SoldierLayerHelper.IsSoldierFittingLayer(secondaryConfig, statConfig.triggerLayerId))
								{
									traitsLayerFound = true;
									break;
								}
							}
						}

						if (traitsLayerFound == true)
						{
							if (statConfig.targetTypeId == TraitHelper.TARGET_TYPE_OWNER)
							{
								ApplyBuffToSoldierIdToBuffs(soldierIdToBuffs, currentConfig.id, statConfig.buff);
							}
							else if (statConfig.targetTypeId == TraitHelper.TARGET_TYPE_ALL)
							{
								for (int l = 0; l < currentTeamCount; l++)
								{
									ApplyBuffToSoldierIdToBuffs(soldierIdToBuffs, currentTeam[l].soldierId, statConfig.buff);
								}
							}
							else
							{
								// This branch selects recipients by triggerLayerId, so the owner
								// also receives the buff if it fits that layer.
								for (int l = 0; l < currentTeamCount; l++)
								{
									SoldierConfig currentSoldierConfig = _soldiersModel.GetSoldierConfigById(currentTeam[l].soldierId);

									if (SoldierLayerHelper.IsSoldierFittingLayer(currentSoldierConfig, statConfig.triggerLayerId))
									{
										ApplyBuffToSoldierIdToBuffs(soldierIdToBuffs, currentSoldierConfig.id, statConfig.buff);
									}
								}
							}
						}
					}
				}
			}

			return soldierIdToBuffs;
		}

		/// <summary>
		/// Creates the soldier's list on first use, then appends; duplicate buffs are kept.
		/// </summary>
		private void ApplyBuffToSoldierIdToBuffs(Dictionary<uint, List<Buff>> soldierIdToBuffs, uint currentSoldierId, Buff buff)
		{
			if (!soldierIdToBuffs.ContainsKey(currentSoldierId))
			{
				soldierIdToBuffs[currentSoldierId] = new List<Buff>();
			}

			soldierIdToBuffs[currentSoldierId].Add(buff);	
		}

		/// <summary>
		/// Adds a percentage buff for each BUFF-type mission gating config the soldier fits. The
		/// soldier's id must already be a key in soldierIdToBuff, as the dictionary indexer throws
		/// otherwise.
		/// </summary>
		protected void AddGatingBuffsToSoldiedIdToBuffs(List<SoldierProgression> currentTeam, Dictionary<uint, List<Buff>> soldierIdToBuff)
		{
			List<EventGatingConfig> gatingConfigs = _eventModel.currentMissionConfig.gatingConfigs;
			int currentTeamCount = currentTeam.Count;
			int gatingConfigs1Count = gatingConfigs.Count;
			for (int i = 0; i < currentTeamCount; i++)
			{
				SoldierProgression currentSoldierProgression = currentTeam[i];

				for (int j = 0; j < gatingConfigs1Count; j++)
				{
					EventGatingConfig gatingConfig = gatingConfigs[j];

					if (gatingConfig.type != GatingTypeEnum.BUFF)
					{
						continue;
					}

					if (EventHelper.SoldierMatchesGating(currentSoldierProgression, gatingConfig, _soldiersModel.soldierConfigs) != EventHelper.GatingResultType.FIT)
					{
						continue;
					}

					// bonusStatPercent is stored as a whole percentage, so 15 becomes 0.15.
					soldierIdToBuff[currentSoldierProgression.soldierId].Add(new Buff((int)StatIdHelper.idToStatEnum[gatingConfig.bonusStatIndex], 0, gatingConfig.bonusStatPercent * 0.01f, false, false));
				}
			}
		}
	}
}
