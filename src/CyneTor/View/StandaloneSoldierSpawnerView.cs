/*
 * Runs a sandbox screen for spawning soldiers, loading arena and template scenes, and steering one
 * selected soldier by tapping the ground, cover markers or menu controls. Initialize starts the
 * asset bundle service, and its callback fetches the models and services. InitializationComplete
 * reads those fields, so it depends on that callback having already run. It wires the UI
 * listeners, builds buttons from config, loads arena 1 and the sandbox template, and subscribes to
 * environment and scenario events. Soldiers are registered when their controller raises
 * initialized. Per-agent menu state then lives in dictionaries keyed by agent id, and _locked
 * blocks taps and most handlers while a scenario runs.
 */
using System.Collections.Generic;
using System.Linq;
using ZalroZa;
using RenleTia;
using Valmetec.Event;
using Valmetec.Model;
using Valmetec.View;
using Fentanor.AI.Controller;
using Fentanor.AI.BT.Action.Locomotion;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.Parser;
using CyneTor.AI.PostInitController;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Type;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Color = UnityEngine.Color;
using Slider = UnityEngine.UI.Slider;
using Timer = Fentanor.AI.Core.Msa.Timer;
using Toggle = UnityEngine.UI.Toggle;
using Vector3 = UnityEngine.Vector3;
using Component = UnityEngine.Component;

namespace CyneTor.View
{
	public class StandaloneSoldierSpawnerView : AbstractView
	{
		/// <summary>
		/// Each id is taken from EventIdProvider once, when the type is first initialised, each
		/// under its own key string.
		/// </summary>
		public static readonly int CLICK_ON_GROUND = EventIdProvider.GetNextId ("StandaloneSoldierSpawnerView.CLICK_ON_GROUND");
		public static readonly int CLICK_ON_COVER = EventIdProvider.GetNextId ("StandaloneSoldierSpawnerView.CLICK_ON_COVER");
		public static readonly int CLICK_ON_KILL = EventIdProvider.GetNextId ("StandaloneSoldierSpawnerView.CLICK_ON_KILL");
		public static readonly int CLICK_ON_ERASE = EventIdProvider.GetNextId ("StandaloneSoldierSpawnerView.CLICK_ON_ERASE");
		public static readonly int CLICK_ON_RESURECT = EventIdProvider.GetNextId ("StandaloneSoldierSpawnerView.CLICK_ON_RESURECT");
		public static readonly int CLICK_ON_SET_TARGET_AGENT = EventIdProvider.GetNextId ("StandaloneSoldierSpawnerView.CLICK_ON_SET_TARGET_AGENT");
		public static readonly int TOGGLE_ON_STRAFE = EventIdProvider.GetNextId ("StandaloneSoldierSpawnerView.TOGGLE_ON_STRAFE");
		public static readonly int TOGGLE_ON_IMMORTAL = EventIdProvider.GetNextId ("StandaloneSoldierSpawnerView.TOGGLE_ON_IMMORTAL");
		public static readonly int TOGGLE_ON_FIRING = EventIdProvider.GetNextId ("StandaloneSoldierSpawnerView.TOGGLE_ON_FIRING");
		public static readonly int SLIDER_ON_THREAT = EventIdProvider.GetNextId ("StandaloneSoldierSpawnerView.SLIDER_ON_THREAT");
		public static readonly int SLIDER_ON_HEALTH = EventIdProvider.GetNextId ("StandaloneSoldierSpawnerView.SLIDER_ON_HEALTH");
		public static readonly int CLICK_ON_ACTIVE_ABILITY = EventIdProvider.GetNextId ("StandaloneSoldierSpawnerView.CLICK_ON_ACTIVE_ABILITY");

		/// <summary>
		/// Each of the four menu toggles shows or hides its matching group below through the
		/// handlers wired in InitializationComplete.
		/// </summary>
		[SerializeField]
		private Toggle _openSoldierMenuToggle;
		[SerializeField]
		private Toggle _openSceneMenuToggle;
		[SerializeField]
		private Toggle _openTemplateMenuToggle;
		[SerializeField]
		private Toggle _openLaunchActionMenuToggle;
		[SerializeField]
		private Toggle _lockScenarioToggle;
		[SerializeField]
		private GameObject _spawnSoldierGroup;
		[SerializeField]
		private GameObject _spawnSceneGroup;
		[SerializeField]
		private GameObject _spawnTemplateGroup;
		[SerializeField]
		private GameObject _launchActionGroup;

		/// <summary>
		/// Templates cloned by the GetSpawn...Button and GetLaunchActionButton methods, one clone
		/// per entry.
		/// </summary>
		[SerializeField]
		private StandaloneSoldierSpawnButtonMonobehaviour _soldierButton;
		[SerializeField]
		private Button _sceneButton;
		[SerializeField]
		private Button _templateButton;
		[SerializeField]
		private Button _launchActionButton;

		[SerializeField]
		private GameObject _selectedSoldierMarkerPrefab;
		[SerializeField]
		private GameObject _coverMarkerPrefab;

		[SerializeField]
		private GameObject _soldierMenuRoot;
		[SerializeField]
		private Image[] _soldierTeamBackgroundImages;
		[SerializeField]
		private Button[] _soldierTeamButtons;
		[SerializeField]
		private Text _soldierNameText;
		[SerializeField]
		private Slider _soldierHealthSlider;
		[SerializeField]
		private Text _soldierHealthValueText;
		[SerializeField]
		private Toggle _strafeToggle;
		[SerializeField]
		private Toggle _immortalToggle;
		[SerializeField]
		private Toggle _firingToggle;
		[SerializeField]
		private Toggle _launchPassiveToggle;
		[SerializeField]
		private Toggle _loopActiveToggle;
		[SerializeField]
		private Toggle _loopPassiveToggle;
		[SerializeField]
		private Button _launchActiveToggle;
		[SerializeField]
		private Text _firingTargetText;
		[SerializeField]
		private Button _killButton;
		[SerializeField]
		private Button _resurectButton;
		[SerializeField]
		private Button _setTargetButton;
		[SerializeField]
		private Button _eraseSoldierButton;

		[SerializeField]
		private GameObject _soldierHideButtonRoot;

		[SerializeField]
		private GameObject _scenarioMenuRoot;

		[SerializeField]
		private Text _scenarioPathText;

		[SerializeField]
		private StandaloneTargetPositionMarkerBehaviour _spawnMarker;

		/// <summary>
		/// Stays null until a template scene with a GroundTemplate object loads; until then
		/// CheckClick skips ground taps.
		/// </summary>
		private BoxCollider _groundCollider;
		/// <summary>
		/// Replaced as a whole by RegisterMarkerCollider on each template scene load, not appended
		/// to.
		/// </summary>
		private List<StandaloneCoverMakerBehaviour> _coverColliders = new List<StandaloneCoverMakerBehaviour> ();
		public GameObject selectedSoldierMakerPrefab { get { return _selectedSoldierMarkerPrefab; } }
		public GameObject coverMarkerPrefab { get { return _coverMarkerPrefab; } }
		public StandaloneTargetPositionMarkerBehaviour spawnMarker { get { return _spawnMarker; } }
		public Vector3 spawnPosition { get { return _spawnMarker.transform.position; } }

		/// <summary>
		/// Flipped by the team buttons; SetSelectedSoldier keeps the menu hidden while this is
		/// true.
		/// </summary>
		private bool _soldierMenuIsHide;

		/// <summary>
		/// Names of the scenes currently loaded in the template slot and the arena slot. SpawnScene
		/// receives them by ref so it can unload the old scene and record the new one.
		/// </summary>
		private string _currentTemplate = string.Empty;
		private string _currentScene = string.Empty;

		private AssetBundleService _assetBundleService;
		private AssetBundleModel _assetBundleModel;
		private SoldiersModel _soldiersModel;
		private ArenaModel _arenaModel;
		private SandboxModel _sandboxModel;
		private BattleTemplateService _battleTemplateService;

		private StandaloneSoldierAgentCreationController _selectedSoldier;
		/// <summary>
		/// Filled in SoldierInitialized and emptied in AgentRemovedHandler; keys are agent ids cast
		/// to int.
		/// </summary>
		private Dictionary<int, StandaloneSoldierAgentCreationController> _agentIdToStandaloneSoldier = new Dictionary<int, StandaloneSoldierAgentCreationController> ();
		/// <summary>
		/// Per-agent toggle memory used to refill the menu on reselection. A missing key is read as
		/// false in ClickOnSoldier, and it also makes the next toggle change apply.
		/// </summary>
		private Dictionary<int, bool> _agentIdToImmortalToggle = new Dictionary<int, bool> ();
		private Dictionary<int, bool> _agentIdToStrafeToggle = new Dictionary<int, bool> ();
		private Dictionary<int, bool> _agentIdToFiringToggle = new Dictionary<int, bool> ();
		private Dictionary<int, bool> _agentIdToPassiveAbilityToggle = new Dictionary<int, bool> ();
		private Dictionary<int, bool> _agentIdToLoopActiveAbilityToggle = new Dictionary<int, bool> ();
		private Dictionary<int, bool> _agentIdToLoopPassiveAbilityToggle = new Dictionary<int, bool> ();
		/// <summary>
		/// Maps a soldier's id to the soldier it targets. ClickOnSetTargetAgent,
		/// AgentTargetChangedHandler and AgentRemovedHandler keep it in step with each target
		/// module.
		/// </summary>
		private Dictionary<int, StandaloneSoldierAgentCreationController> _agentIdToTarget = new Dictionary<int, StandaloneSoldierAgentCreationController> ();
		private Environment _environment;

		private bool _locked;

		/// <summary>
		/// CheckHit raycasts only against these layers and looks only at the first collider hit.
		/// </summary>
		[SerializeField]
		private LayerMask _mouseClickLayerMask;

		/// <summary>
		/// The callback is bound before Initialize(true) is called, so a completion raised during
		/// that call is not missed.
		/// </summary>
		public override void Initialize()
		{
			_assetBundleService = GetService<AssetBundleService>();
			_assetBundleService.initialized.Bind(OnAssetBundleInitialised);
			_assetBundleService.Initialize(true);

			GetModel<SfxModel>().InitPref(1f, 1f);
		}

		/// <summary>
		/// Marks the asset bundle model active before fetching the remaining models and services.
		/// InitializationComplete reads _soldiersModel, _arenaModel and _sandboxModel, so this must
		/// have run first.
		/// </summary>
		private void OnAssetBundleInitialised(bool obj)
		{
			_assetBundleModel = GetModel<AssetBundleModel>();
			_assetBundleModel.state = ModelState.ACTIVE;
			_soldiersModel = WaitModel<SoldiersModel>();
			_arenaModel = WaitModel<ArenaModel>();
			_sandboxModel = GetModel<SandboxModel>();
			_battleTemplateService = GetService<BattleTemplateService>();
		}

		public override void InitializationComplete()
		{
			_openSoldierMenuToggle.onValueChanged.AddListener(SpawnSoldierClickHandler);
			_openSceneMenuToggle.onValueChanged.AddListener(SpawnSceneClickHandler);
			_openTemplateMenuToggle.onValueChanged.AddListener(SpawnTemplateClickHandler);
			_openLaunchActionMenuToggle.onValueChanged.AddListener(LaunchActionClickHandler);
			_lockScenarioToggle.onValueChanged.AddListener(LockScenarioToggleHandler);
			_killButton.onClick.AddListener(ClickOnKill);
			_resurectButton.onClick.AddListener(ClickOnResurect);
			_setTargetButton.onClick.AddListener(SetTargetAgentClickHandler);
			_eraseSoldierButton.onClick.AddListener(ClickOnErase);
			_strafeToggle.onValueChanged.AddListener(ToggleStrafe);
			_immortalToggle.onValueChanged.AddListener(ToggleImmortal);
			_firingToggle.onValueChanged.AddListener(ToggleFiring);
			_launchActiveToggle.onClick.AddListener(ToggleActiveAbility);
			_launchPassiveToggle.onValueChanged.AddListener(TogglePassiveAbility);
			_loopActiveToggle.onValueChanged.AddListener(ToggleLoopActiveAbility);
			_loopPassiveToggle.onValueChanged.AddListener(ToggleLoopPassiveAbility);
			// Every team button does the same thing: it toggles the soldier menu against its small
			// hide button.
			foreach (var button in _soldierTeamButtons)
			{
				button.onClick.AddListener(SoldierHideMenuClickHandler);
			}
			_soldierHealthSlider.onValueChanged.AddListener(SliderOnHealth);
			
			// Subscribed before the arena and template loads started below, so those scenes also
			// reach SceneLoadedHandler.
			SceneManager.sceneLoaded += SceneLoadedHandler;

			// One spawn button per soldier config; the button's onClick passes the soldier id and
			// team on to SpawnSoldier.
			foreach (var soldierConfig in _soldiersModel.soldierConfigs.Values)
			{
				var soldierButton = GetSpawnSoldierButton(soldierConfig);
				soldierButton.onClick.Bind(SpawnSoldier);
			}

			// Only scene names containing "template_" in any letter case get a template button.
			// Each lambda captures its own sceneName and loads it into the template slot.
			foreach (string sceneName in SceneHelper.SCENE_ENUM_TO_SCENE_NAME.Values)
			{
				if (sceneName.ToLower().Contains("template_"))
				{
					var button = GetSpawnTemplateButton(sceneName);
					button.onClick.AddListener(
						() => SpawnScene(sceneName, ref _currentTemplate));
				}
			}

			foreach (var keyvalue in _arenaModel.arenaConfigs)
			{
				var button = GetSpawnSceneButton(keyvalue.Value.name);
				// The arena id is copied into a local so that each button's lambda keeps its own
				// id.
				var arenaIndex = keyvalue.Value.id;
				button.onClick.AddListener(() => LoadArena(arenaIndex));
			}

			var launchActionButton = GetLaunchActionButton("Switch Archetype");
			launchActionButton.onClick.AddListener(() => SwitchArchetype());
			// Starts on arena id 1 and the sandbox template. SpawnScene does nothing if the
			// requested name is already the one in that slot.
			LoadArena(1);

			SpawnScene(SceneHelper.TEMPLATE_SANDBOX, ref _currentTemplate);
			
			// Environment 0 may not exist yet; if it is missing, EnvironmentReady waits until
			// environmentAdded reports it.
			if (EnvironmentManager.instance.GetEnvironment(0) != null)
			{
				EnvironmentReady();
			}
			else
			{
				EnvironmentManager.instance.environmentAdded.Bind(EnvionmentAddedHandler);
			}

			_sandboxModel.scenarioStarted.Bind(ScenarioStartedHandler);
			_sandboxModel.scenarioLooped.Bind(ScenarioLoopedHandler);
			_sandboxModel.scenarioStopped.Bind(ScenarioStoppedHandler);

			// If a scenario was already running before the bindings above were made, the lock
			// state is applied now because its started event was missed.
			if (_sandboxModel.scenarioRunning)
			{
				ScenarioStartedHandler();
			}
		}

		/// <summary>
		/// Any added environment triggers this handler, but it only unbinds and proceeds once
		/// environment 0 exists.
		/// </summary>
		private void EnvionmentAddedHandler(int layerId)
		{
			if (EnvironmentManager.instance.GetEnvironment(0) == null)
				return;
			EnvironmentManager.instance.environmentAdded.Unbind(EnvionmentAddedHandler);
			EnvironmentReady();
		}

		/// <summary>
		/// From here on, agents added to or removed from environment 0 flow into AgentAddedHandler
		/// and AgentRemovedHandler.
		/// </summary>
		private void EnvironmentReady()
		{
			_environment = EnvironmentManager.instance.GetEnvironment(0);
			_environment.agentAdded.Bind(AgentAddedHandler);
			_environment.agentRemoved.Bind(AgentRemovedHandler);
		}

		/// <summary>
		/// Polls touch input every frame.
		/// </summary>
		private void Update()
		{
			CheckClick();
		}

		/// <summary>
		/// Setting isOn raises the toggle's onValueChanged when the value changes, which runs
		/// TogglePassiveAbility for the selected soldier.
		/// </summary>
		public void SetPassiveAbilityToggle(bool status)
		{
			if (_locked) return;
			_launchPassiveToggle.isOn = status;
		}

		/// <summary>
		/// Tests targets in priority order. A tap on the spawn marker is swallowed, then covers are
		/// tried in list order, and the ground comes last. Because CheckHit only compares against
		/// the nearest raycast hit, a collider behind another one is never reached.
		/// </summary>
		private void CheckClick()
		{
			Vector3 screenPosition;
			if (CheckClick(out screenPosition))
			{
				Vector3 hitPoint;
				if (CheckHit(screenPosition, _spawnMarker.markerCollider, out hitPoint))
				{
					return;
				}
				
				foreach (var cover in _coverColliders)
				{
					if (CheckHit(screenPosition, cover.markerCollider, out hitPoint))
					{
						ClickOnCover(cover);
						return;
					}
				}
				
				if (_groundCollider != null && CheckHit(screenPosition, _groundCollider, out hitPoint))
				{
					ClickOnGround(hitPoint);
					return;
				}
			}
		}
		
		/// <summary>
		/// Only a single finger lifting off the screen counts as a tap. z is zeroed before the
		/// position is used to build a camera ray.
		/// </summary>
		private bool CheckClick(out Vector3 screenPosition)
		{
			if (_locked)
			{
				screenPosition = Vector3.zero;
				return false;
			}
			
			if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended && !IsLockByUI())
			{
				screenPosition = Input.GetTouch(0).position;
				screenPosition.z = 0f;
				return true;
			}
			else
			{
				screenPosition = Vector3.zero;
				return false;
			}
		}

		/// <summary>
		/// Treats the tap as UI input when the EventSystem's currently selected object is on the
		/// "UI" layer.
		/// </summary>
		private bool IsLockByUI()
		{
			if (EventSystem.current != null
			    && EventSystem.current.currentSelectedGameObject != null
			    && EventSystem.current.currentSelectedGameObject.layer == LayerMask.NameToLayer("UI"))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Casts a ray of length 100 from Camera.main and succeeds only if the nearest hit is the
		/// given collider. On a miss the point is Vector3.zero.
		/// </summary>
		private bool CheckHit(Vector3 screenPosition, Collider collider, out Vector3 hitPoint)
		{
			Ray ray = Camera.main.ScreenPointToRay(screenPosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 100f, (int)_mouseClickLayerMask))
			{
				if (collider == hit.collider)
				{
					hitPoint = hit.point;
					return true;
				}
			}
			hitPoint = Vector3.zero;
			return false;
		}

		/// <summary>
		/// The target's height is flattened to 0. The move and cover trees are stopped, then the
		/// position is written to the blackboard before the MOVE tag is added.
		/// </summary>
		private void ClickOnGround(Vector3 position)
		{
			if (_selectedSoldier == null)
				return;
			
			position.y = 0f;
			StopMoovingBtNodes(_selectedSoldier);
			_selectedSoldier.blackboardModule.data.Set<Vector3>(BlackboardHelper.TARGET_POSITION, position);
			_selectedSoldier.archetypeModule.AddTag(TagHelper.MOVE);
		}

		/// <summary>
		/// Marks the cover's smart object with the soldier as its hidden agent and writes both the
		/// cover and its position to the blackboard. The COVER tag is added last, after any running
		/// move or cover tree is stopped.
		/// </summary>
		private void ClickOnCover(StandaloneCoverMakerBehaviour cover)
		{
			if (_selectedSoldier == null)
				return;
			
			StopMoovingBtNodes(_selectedSoldier);
			cover.smartObjectController.smartObject.data.Set<Agent>(CoverHelper.DATA_KEY_HIDDEN_AGENT, _selectedSoldier.agent);
			_selectedSoldier.blackboardModule.data.Set<SmartObject>(BlackboardHelper.TARGET_COVER, cover.smartObjectController.smartObject);
			_selectedSoldier.blackboardModule.data.Set<Vector3>(BlackboardHelper.TARGET_COVER_POSITION, cover.smartObjectController.transform.position);
			_selectedSoldier.archetypeModule.AddTag(TagHelper.COVER);
		}

		private void SpawnSoldierClickHandler(bool selected)
		{
			_spawnSoldierGroup.SetActive(selected);
		}
		
		private void SpawnSceneClickHandler(bool selected)
		{
			_spawnSceneGroup.SetActive(selected);
		}
		
		private void SpawnTemplateClickHandler(bool selected)
		{
			_spawnTemplateGroup.SetActive(selected);
		}

		private void LaunchActionClickHandler(bool selected)
		{
			_launchActionGroup.SetActive(selected);
		}
		
		private void LockScenarioToggleHandler(bool selected)
		{
			_scenarioMenuRoot.SetActive(selected);
		}

		/// <summary>
		/// Asks the spawn marker for its next agent on each press. The label shows that agent's
		/// GameObject name, or NO_TARGET when there is none.
		/// </summary>
		private void SetTargetAgentClickHandler()
		{
			if (_locked || _selectedSoldier == null)
				return;
			
			var nextTargetAgent = _spawnMarker.GetNextAgent();
			if (nextTargetAgent != null)
			{
				SetSoldierTargetName(nextTargetAgent.actor.gameObject.name);
				ClickOnSetTargetAgent(nextTargetAgent);
			}
			else
			{
				SetSoldierTargetName(string.Empty);
				ClickOnSetTargetAgent(null);
			}
		}
		
		/// <summary>
		/// Swaps between the full soldier menu and its hide-button root, and records which one is
		/// shown.
		/// </summary>
		private void SoldierHideMenuClickHandler()
		{
			if (_locked)
				return;
			
			if (_soldierMenuIsHide)
			{
				_soldierMenuRoot.gameObject.SetActive(true);
				_soldierHideButtonRoot.SetActive(false);
				_soldierMenuIsHide = false;
			}
			else
			{
				_soldierMenuRoot.gameObject.SetActive(false);
				_soldierHideButtonRoot.SetActive(true);
				_soldierMenuIsHide = true;
			}
		}

		/// <summary>
		/// Applies to every registered soldier, not only the selected one. Each is switched back to
		/// the archetype parsed from its original path, and its weapon is then reactivated.
		/// </summary>
		private void SwitchArchetype()
		{
			if (_locked)
				return;
			foreach (var standaloneSoldier in _agentIdToStandaloneSoldier.Values)
			{
				standaloneSoldier.archetypeModule.SwitchArchetype(ArchetypeParser.Parse(standaloneSoldier.originalArchetypePath));
				standaloneSoldier.weaponModule.ReactivateWeapon();
			}
		}

		/// <summary>
		/// Kills by adding the KILLED tag rather than by changing health.
		/// </summary>
		private void ClickOnKill()
		{
			if (_locked || _selectedSoldier == null)
				return;
			
			_selectedSoldier.archetypeModule.AddTag(TagHelper.KILLED);
		}

		/// <summary>
		/// Removing the agent from its environment raises agentRemoved, and AgentRemovedHandler
		/// then destroys the GameObject and clears the maps. The menu is hidden and the soldier
		/// deselected first, and the selection is cleared last.
		/// </summary>
		private void ClickOnErase()
		{
			if (_locked)
				return;
			
			if (_selectedSoldier != null)
			{
				_selectedSoldier.immortal = false;
				_selectedSoldier.healthModule.Kill();
				spawnMarker.targetMarker.gameObject.SetActive(false);
				
				HideSoldierMenu();
				_selectedSoldier.Deselect();
				_selectedSoldier.agent.environment.RemoveAgent(_selectedSoldier.agent);
				_selectedSoldier = null;
			}
		}

		/// <summary>
		/// Only acts on a soldier tagged KILLED. It adds the base hp stat back as health and clears
		/// the tag. It then replays the stand state from time 0 on animator layer 0 and sets the
		/// locomotion target speed before calling Resurrect. That call's resurrected event disables
		/// the button again through SoldierResurectedHandler.
		/// </summary>
		private void ClickOnResurect()
		{
			if (_locked)
				return;
			
			if (_selectedSoldier != null && _selectedSoldier.archetypeModule.HasTag(TagHelper.KILLED))
			{

				_selectedSoldier.healthModule.DeltaHealth(_selectedSoldier.statModule.stat.bsHp, _selectedSoldier.agent.id,_selectedSoldier.agent.team.name, false);
				_selectedSoldier.archetypeModule.RemoveTag(TagHelper.KILLED);
				_selectedSoldier.GetComponent<Animator>().Play(AnimatorHelper.STATE_UNIT_STAND, 0, 0);
				_selectedSoldier.agent.GetModule<LocomotionModule>().engine.targetSpeed = 4;
				_selectedSoldier.healthModule.Resurrect();
			}
		}

		/// <summary>
		/// The caller has already checked that _selectedSoldier is set. A null target with no
		/// stored target makes the view ask the marker once more. A null target with a stored one
		/// clears it. For example, if soldier 3 targets 5 and null arrives, soldier 3 loses both
		/// target tags and its map entry. A non-null target's id must be registered in
		/// _agentIdToStandaloneSoldier, or the indexer throws KeyNotFoundException.
		/// </summary>
		private void ClickOnSetTargetAgent(Agent targetAgent)
		{
			if (_locked)
				return;
			
			if (targetAgent == null)
			{
				if (!_agentIdToTarget.ContainsKey(_selectedSoldier.agentId) || _agentIdToTarget[_selectedSoldier.agentId] == null)
				{
					targetAgent = spawnMarker.GetNextAgent();
				}
			}
			
			if (targetAgent == null)
			{
				_selectedSoldier.archetypeModule.RemoveTag(TagHelper.HAS_TARGET);
				_selectedSoldier.archetypeModule.RemoveTag(TagHelper.HAS_TARGET_IN_RANGE);
				_agentIdToTarget.Remove(_selectedSoldier.agentId);
				_selectedSoldier.targetModule.SetTargetAgent(null);
			}
			else
			{
				_selectedSoldier.archetypeModule.AddTag(TagHelper.HAS_TARGET);
				_selectedSoldier.archetypeModule.AddTag(TagHelper.HAS_TARGET_IN_RANGE);
				_agentIdToTarget[_selectedSoldier.agentId] = _agentIdToStandaloneSoldier[(int)targetAgent.id];
				_selectedSoldier.targetModule.SetTargetAgent(targetAgent);
			}
		}

		/// <summary>
		/// Compares the new value against the stored one. When SetSelectedSoldier restores the same
		/// value for a reselected soldier, the setting is not sent again; a missing key always
		/// applies.
		/// </summary>
		private void ToggleStrafe(bool selected)
		{
			if (_locked || _selectedSoldier == null)
				return;
			
			if (!_agentIdToStrafeToggle.ContainsKey(_selectedSoldier.agentId) || selected != _agentIdToStrafeToggle[_selectedSoldier.agentId])
			{
				_agentIdToStrafeToggle[_selectedSoldier.agentId] = selected;
				_selectedSoldier.agent.GetModule<CyneTor.AiModule.StrafingModule> ().SetWantStraf(selected);
			}
		}
		
		
		/// <summary>
		/// Firing is driven by reactivating or deactivating the soldier's weapon module.
		/// </summary>
		private void ToggleFiring(bool selected)
		{
			if (_locked || _selectedSoldier == null)
				return;
			
			if (!_agentIdToFiringToggle.ContainsKey(_selectedSoldier.agentId) || _agentIdToFiringToggle[_selectedSoldier.agentId] != selected)
			{
				_agentIdToFiringToggle[_selectedSoldier.agentId] = selected;
				if (selected)
				{
					_agentIdToStandaloneSoldier[_selectedSoldier.agentId].weaponModule.ReactivateWeapon();
				}
				else
				{
					_agentIdToStandaloneSoldier[_selectedSoldier.agentId].weaponModule.DeactivateWeapon();
				}
			}
		}

		/// <summary>
		/// Stores the value and writes it straight to the controller's immortal flag.
		/// </summary>
		private void ToggleImmortal(bool selected)
		{
			if (_locked || _selectedSoldier == null)
				return;
			
			if (!_agentIdToImmortalToggle.ContainsKey(_selectedSoldier.agentId) || _agentIdToImmortalToggle[_selectedSoldier.agentId] != selected)
			{
				_agentIdToImmortalToggle[_selectedSoldier.agentId] = selected;
				_agentIdToStandaloneSoldier[_selectedSoldier.agentId].immortal = selected;
			}
		}

		/// <summary>
		/// The button stays disabled until ActiveAbilityEnded sees a non-passive ability of the
		/// selected soldier finish.
		/// </summary>
		private void ToggleActiveAbility()
		{
			if (_locked || _selectedSoldier == null)
				return;
			
			_selectedSoldier.StartActiveAbility();
			SetButtonInteractibility(_launchActiveToggle, false);
		}

		/// <summary>
		/// The passive ability is switched on and off by adding or removing the tag named in the
		/// soldier's config.
		/// </summary>
		private void TogglePassiveAbility(bool value)
		{
			if (_locked || _selectedSoldier == null)
				return;
			
			if (!_agentIdToPassiveAbilityToggle.ContainsKey(_selectedSoldier.agentId) || _agentIdToPassiveAbilityToggle[_selectedSoldier.agentId] != value)
			{
				_agentIdToPassiveAbilityToggle[_selectedSoldier.agentId] = value;
				if (value)
				{
					_selectedSoldier.archetypeModule.AddTag(_selectedSoldier.soldierConfig.passiveAbilityTag);
				}
				else
				{
					_selectedSoldier.archetypeModule.RemoveTag(_selectedSoldier.soldierConfig.passiveAbilityTag);
				}
			}
		}

		/// <summary>
		/// Sets the controller's loop flag and, when it is turned on, starts one activation at
		/// once.
		/// </summary>
		private void ToggleLoopActiveAbility(bool value)
		{
			if (_locked || _selectedSoldier == null)
				return;
			
			_agentIdToLoopActiveAbilityToggle[_selectedSoldier.agentId] = value;
			_agentIdToStandaloneSoldier[_selectedSoldier.agentId].activeAbilityLoop = value;
			if (value)
			{
				_selectedSoldier.StartActiveAbility();
			}
		}

		/// <summary>
		/// Only records the value in the per-agent map.
		/// </summary>
		private void ToggleLoopPassiveAbility(bool value)
		{
			if (_locked || _selectedSoldier == null)
				return;
			
			_agentIdToLoopPassiveAbilityToggle[_selectedSoldier.agentId] = value;
		}

		/// <summary>
		/// Health is written only while the slider itself is the selected UI object, matched by
		/// name. Value changes caused by SetSoldierHealth therefore do not write back into the
		/// health module.
		/// </summary>
		private void SliderOnHealth(float value)
		{
			if (_locked || _selectedSoldier == null)
				return;
			
			if (EventSystem.current != null
			    && EventSystem.current.currentSelectedGameObject != null
			    && string.CompareOrdinal(EventSystem.current.currentSelectedGameObject.name, _soldierHealthSlider.name) == 0)
			{
				_selectedSoldier.healthModule.SetHealth(value);
			}
		}

		/// <summary>
		/// The config is set on the clone so that the button reports which soldier to spawn.
		/// </summary>
		public StandaloneSoldierSpawnButtonMonobehaviour GetSpawnSoldierButton(SoldierConfig soldierConfig)
		{
			var spawnButton = Instantiate(_soldierButton, _spawnSoldierGroup.transform);
			spawnButton.soldierConfig = soldierConfig;
			return spawnButton;
		}

		/// <summary>
		/// The label goes into the first Text component found under the clone.
		/// </summary>
		public Button GetSpawnSceneButton(string sceneName)
		{
			var button = Instantiate(_sceneButton, _spawnSceneGroup.transform);
			button.GetComponentInChildren<Text>().text = sceneName;
			return button;
		}
		
		public Button GetSpawnTemplateButton(string templateName)
		{
			var button = Instantiate(_templateButton, _spawnTemplateGroup.transform);
			button.GetComponentInChildren<Text>().text = templateName;
			return button;
		}
		
		public Button GetLaunchActionButton(string launchActionName)
		{
			var button = Instantiate(_launchActionButton, _launchActionGroup.transform);
			button.GetComponentInChildren<Text>().text = launchActionName;
			return button;
		}

		/// <summary>
		/// Called from SceneLoadedHandler when a template scene's ground is set up.
		/// </summary>
		public void SetGroundCollider(BoxCollider collider)
		{
			_groundCollider = collider;
		}

		public void RegisterMarkerCollider(List<StandaloneCoverMakerBehaviour> coverColliders)
		{
			_coverColliders = coverColliders;
		}

		/// <summary>
		/// A null or empty name shows NO_TARGET.
		/// </summary>
		public void SetSoldierTargetName(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				_firingTargetText.text = "NO_TARGET";
			}
			else
			{
				_firingTargetText.text = $"Fire on {name}";
			}
		}

		/// <summary>
		/// Every team background turns blue for the BLUE team and red for any other team. Setting
		/// the three toggles raises their handlers, which compare against the stored state, so this
		/// must run after _selectedSoldier is set.
		/// </summary>
		public void SetSelectedSoldier(StandaloneSoldierAgentCreationController standaloneSoldier, bool isImmortal, bool isStrafe, bool isFiring, SoldierConfig targetSoldier)
		{
			foreach (var img in _soldierTeamBackgroundImages)
			{
				img.color = standaloneSoldier.agent.team.name == TeamHelper.BLUE ? Color.blue : Color.red;
			}
			_soldierNameText.text = standaloneSoldier.soldierConfig.firstName;
			SetSoldierHealth(standaloneSoldier.healthModule.health, standaloneSoldier.healthModule.maxHealth);
			_immortalToggle.isOn = isImmortal;
			_strafeToggle.isOn = isStrafe;
			_firingToggle.isOn = isFiring;
			SetSoldierTargetName(targetSoldier == null ? string.Empty : targetSoldier.firstName);
			_soldierMenuRoot.SetActive(!_soldierMenuIsHide);
		}

		/// <summary>
		/// The slider runs from 0 to maxHealth in whole numbers. The text rounds both values, so
		/// health 37.6 with max 100 shows "38/100".
		/// </summary>
		public void SetSoldierHealth(float health, float maxHealth)
		{
			_soldierHealthSlider.minValue = 0;
			_soldierHealthSlider.maxValue = maxHealth;
			_soldierHealthSlider.value = health;
			_soldierHealthSlider.wholeNumbers = true;
			_soldierHealthValueText.text = string.Format("{0}/{1}", health.ToString("0"), maxHealth.ToString("0"));
		}

		public void HideSoldierMenu()
		{
			_soldierMenuRoot.SetActive(false);
		}
		
		/// <summary>
		/// A MoveStaticActionNode is finished by raising destinationReached, as though the soldier
		/// had arrived. Any other node is interrupted. In both cases the tree is updated once more
		/// so it leaves that node immediately.
		/// </summary>
		private void InteruptMoovingTree(BehaviourTree tree, Agent agent, LocomotionModule locomotionModule)
		{
			if (tree != null)
			{
				var currentNode = tree.GetCurrentNode(agent);
				if (currentNode != null)
				{
					if (currentNode.GetType() == typeof(MoveStaticActionNode))
					{
						locomotionModule.destinationReached.Execute(locomotionModule);
						tree.Update(agent);
					}
					else
					{
						currentNode.Interrupt();
						tree.Update(agent);
					}
				}
			}
		}

		/// <summary>
		/// Each of the "move" and "cover" trees is checked independently. Its tag is removed from
		/// the selected soldier, which is the only soldier callers pass in.
		/// </summary>
		private void StopMoovingBtNodes(StandaloneSoldierAgentCreationController standaloneSoldier)
		{
			if (standaloneSoldier.behaviourModule.IsBTRunning("move"))
			{
				BehaviourTree tree = standaloneSoldier.behaviourModule.GetBehaviourTree("move");
				InteruptMoovingTree(tree, standaloneSoldier.agent, standaloneSoldier.locomotionModule);
				_selectedSoldier.archetypeModule.RemoveTag(TagHelper.MOVE);
			}

			if (standaloneSoldier.behaviourModule.IsBTRunning("cover"))
			{
				BehaviourTree tree = standaloneSoldier.behaviourModule.GetBehaviourTree("cover");
				InteruptMoovingTree(tree, standaloneSoldier.agent, standaloneSoldier.locomotionModule);
				_selectedSoldier.archetypeModule.RemoveTag(TagHelper.COVER);
			}
		}

		/// <summary>
		/// Deselects the removed soldier and hides and unparents the target marker if it was
		/// attached to that soldier, then destroys the GameObject. It then clears every soldier
		/// that was targeting the removed one.
		/// </summary>
		private void AgentRemovedHandler(Agent removedAgent)
		{
			if (_agentIdToStandaloneSoldier.ContainsKey((int)removedAgent.id) && _agentIdToStandaloneSoldier[(int)removedAgent.id] != null)
			{
				_agentIdToStandaloneSoldier[(int)removedAgent.id].Deselect();
				if (spawnMarker.targetMarker.gameObject != null)
				{
					spawnMarker.targetMarker.gameObject.SetActive(false);
				}
				if (spawnMarker.targetMarker != null && spawnMarker.targetMarker.transform.parent == _agentIdToStandaloneSoldier[(int)removedAgent.id].transform)
				{
					spawnMarker.targetMarker.transform.parent = null;
					spawnMarker.targetMarker.gameObject.SetActive(false);
				}
				Destroy(_agentIdToStandaloneSoldier[(int)removedAgent.id].gameObject);
			}
			// Remove does nothing when the key is absent, so agents that were never registered
			// pass through harmlessly.
			_agentIdToStandaloneSoldier.Remove((int)removedAgent.id);

			// The matching ids are collected first because a dictionary cannot be changed while
			// its Keys are being enumerated.
			var targetedSoldiers = new List<int>();
			foreach (var soldierId in _agentIdToTarget.Keys)
			{
				if (_agentIdToTarget[soldierId] != null && _agentIdToTarget[soldierId].agentId == (long)removedAgent.id)
				{
					targetedSoldiers.Add(soldierId);
				}
			}

			// For example, if soldier 2 targeted removed agent 5, soldier 2 loses its four
			// targeting and firing tags, its firing state becomes false, its target becomes null
			// and its map entry is removed.
			foreach (var i in targetedSoldiers)
			{
				StandaloneSoldierAgentCreationController targeting;
				if (_agentIdToStandaloneSoldier.TryGetValue(i, out targeting) && targeting != null)
				{
					targeting.archetypeModule.RemoveTag(TagHelper.HAS_TARGET);
					targeting.archetypeModule.RemoveTag(TagHelper.HAS_TARGET_IN_RANGE);
					targeting.archetypeModule.RemoveTag(TagHelper.FIRING);
					targeting.archetypeModule.RemoveTag(TagHelper.CAN_SHOOT);
				}
				_agentIdToFiringToggle[i] = false;
				if (targeting != null)
				{
					targeting.targetModule.SetTargetAgent(null);
				}
				_agentIdToTarget.Remove(i);
			}
		}
		
		/// <summary>
		/// Unbinds itself before pausing the timer, so only the first start is paused.
		/// </summary>
		private void ReloadTimerStartedHandler(Timer timer)
		{
			timer.started.Unbind (ReloadTimerStartedHandler);
			timer.Pause ();
		}

		/// <summary>
		/// The lookup throws if the id has no config. The soldier spawns at the spawn marker's
		/// position. Registration happens later through agentAdded and initialized, not here.
		/// </summary>
		private void SpawnSoldier(uint soldierId, string team)
		{
			SoldierConfig soldierConfig = _soldiersModel.soldierConfigs[soldierId];
			InstantiateSandboxSoldierHelper.Spawn(
				soldierConfig, team, spawnPosition,
				_soldiersModel.weaponFxConfigs, 6,
				2, 0, true);
		}

		/// <summary>
		/// Agents without the sandbox controller are ignored. The HasCallback check keeps a
		/// controller from being bound twice.
		/// </summary>
		private void AgentAddedHandler(Agent agent)
		{
			var standaloneSoldier = agent.actor.gameObject.GetComponent<StandaloneSoldierAgentCreationController>();
			if (standaloneSoldier != null && !standaloneSoldier.initialized.HasCallback(SoldierInitialized))
			{
				standaloneSoldier.initialized.Bind(SoldierInitialized);
			}
		}

		/// <summary>
		/// From here the soldier's clicks, health, target, kill, resurrect and ability events drive
		/// the menu.
		/// </summary>
		private void SoldierInitialized(int id, StandaloneSoldierAgentCreationController standaloneSoldier)
		{
			_agentIdToStandaloneSoldier[id] = standaloneSoldier;
			standaloneSoldier.onClick.Bind(ClickOnSoldier);
			standaloneSoldier.healthModule.healthChanged.Bind(HealthChangedHandler);
			standaloneSoldier.targetModule.targetAgentChanged.Bind(AgentTargetChangedHandler);
			standaloneSoldier.healthModule.killed.Bind(SoldierKilledHandler);
			standaloneSoldier.healthModule.resurrected.Bind(SoldierResurectedHandler);
			standaloneSoldier.abilityModule.abilityEnded.Bind(ActiveAbilityEnded);
		}

		/// <summary>
		/// Passive abilities are ignored; the launch button is only re-enabled when an ability of
		/// the selected soldier ends.
		/// </summary>
		private void ActiveAbilityEnded(AbilityModule module, AbilityConfig config)
		{
			if (config.mode == AbilityModeEnum.PASSIVE) return;
			
			if (_selectedSoldier != null && _selectedSoldier.agentId == module.owner.id)
			{
				SetButtonInteractibility(_launchActiveToggle, true);
			}
		}

		/// <summary>
		/// Refreshes the slider only for the selected soldier.
		/// </summary>
		private void HealthChangedHandler(HealthModule healthModule)
		{
			if (_selectedSoldier == null)
			{
				return;
			}
			
			if (healthModule.owner.id == _selectedSoldier.agent.id)
			{
				SetSoldierHealth(_selectedSoldier.healthModule.health, _selectedSoldier.healthModule.maxHealth);
			}
		}
		
		/// <summary>
		/// Enables resurrection once the selected soldier is killed.
		/// </summary>
		private void SoldierKilledHandler(HealthModule healthModule)
		{
			if (_selectedSoldier == null)
				return;
			
			if (_selectedSoldier.agentId == healthModule.owner.id)
			{
				SetButtonInteractibility(_resurectButton, true);
			}
		}
		
		/// <summary>
		/// Disables resurrection once the selected soldier comes back.
		/// </summary>
		private void SoldierResurectedHandler(HealthModule healthModule)
		{
			if (_selectedSoldier.agentId == healthModule.owner.id)
			{
				SetButtonInteractibility(_resurectButton, false);
			}
		}

		/// <summary>
		/// Keeps _agentIdToTarget in step with target changes, whether they come from this view or
		/// from elsewhere. A new target must be a registered soldier. The label is refreshed only
		/// when the change belongs to the selected soldier.
		/// </summary>
		private void AgentTargetChangedHandler(TargetModule targetModule)
		{
			var agentId = (int)targetModule.owner.id;
			if (targetModule.targetAgent == null)
			{
				_agentIdToTarget.Remove(agentId);
				if (_agentIdToStandaloneSoldier.ContainsKey(agentId))
				{
					_agentIdToStandaloneSoldier[agentId].archetypeModule.RemoveTag(TagHelper.HAS_TARGET);
					_agentIdToStandaloneSoldier[agentId].archetypeModule.RemoveTag(TagHelper.HAS_TARGET_IN_RANGE);
				}
			}
			else
			{
				var index = (int) targetModule.targetAgent.id;
				_agentIdToTarget[agentId] = _agentIdToStandaloneSoldier[index];
				_agentIdToTarget[agentId] = _agentIdToStandaloneSoldier[index];
			}

			if (_selectedSoldier != null && _selectedSoldier.agentId == agentId)
			{
				SetSoldierTargetName(targetModule.targetAgent == null ? string.Empty : targetModule.targetAgent.actor.gameObject.name);	
			}
		}

		/// <summary>
		/// Tapping the selected soldier again only deselects it. For example, if 4 is selected and
		/// 4 is tapped, previousId equals id. Tapping 7 deselects 4 and selects 7. _selectedSoldier
		/// is set before SetSelectedSoldier so the restored toggles apply to the new soldier.
		/// </summary>
		private void ClickOnSoldier(int id)
		{
			if (_locked)
				return;
			
			var previousId = (_selectedSoldier == null) ? -1 : _selectedSoldier.agentId;
			if (_selectedSoldier != null)
			{
				_selectedSoldier.Deselect();
				spawnMarker.targetMarker.gameObject.SetActive(false);
				HideSoldierMenu();
				_selectedSoldier = null;
			}

			if (previousId != id)
			{
				_selectedSoldier = _agentIdToStandaloneSoldier[id];
				_agentIdToStandaloneSoldier[id].Select();
				var isImmortal = _agentIdToImmortalToggle.ContainsKey(id)
					? _agentIdToImmortalToggle[id]
					: false;
				var isStrafe = _agentIdToStrafeToggle.ContainsKey(id)
					? _agentIdToStrafeToggle[id]
					: false;
				var isFiring = _agentIdToFiringToggle.ContainsKey(id)
					? _agentIdToFiringToggle[id]
					: false;
				SoldierConfig targetSoldier = _agentIdToTarget.ContainsKey(id) ? _agentIdToTarget[id].soldierConfig : null;
				SetSelectedSoldier(_selectedSoldier, isImmortal, isStrafe, isFiring, targetSoldier);
				SetButtonInteractibility(_resurectButton, _selectedSoldier.archetypeModule.HasTag(TagHelper.KILLED));
				SetButtonInteractibility(_launchActiveToggle, !_selectedSoldier.activeAbilityRunning);
				spawnMarker.MoveTargetMarker(_agentIdToTarget.ContainsKey(id) 
					? _agentIdToTarget[id].transform
					: null);
			}
		}

		/// <summary>
		/// The arena model picks the arena first, and its scene then replaces whatever is in the
		/// arena slot.
		/// </summary>
		private void LoadArena(int index)
		{
			_arenaModel.EnterArena(index);
			SpawnScene(_arenaModel.currentArena.scene, ref _currentScene);
		}

		/// <summary>
		/// Loading the name already in the slot does nothing. Otherwise the old scene is unloaded
		/// asynchronously, but only if it is currently loaded. For example, with slot "A" and
		/// request "B", A is unloaded, the slot becomes "B" and B is loaded additively.
		/// </summary>
		private void SpawnScene(string sceneName, ref string oldScene)
		{
			if (!string.IsNullOrEmpty(oldScene))
			{
				if (string.CompareOrdinal(oldScene, sceneName) == 0)
				{
					return;
				}
				for (int i = 0; i < SceneManager.sceneCount; ++i)
				{
					var scene = SceneManager.GetSceneAt(i);
					if (scene.name == oldScene)
					{
						SceneManager.UnloadSceneAsync(oldScene);
						break;
					}
				}
			}
			oldScene = sceneName;
			SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
		}

		/// <summary>
		/// Scenes not listed in SCENE_NAME_TO_SCENE_ENUM are ignored. Battle and template scenes
		/// get their covers replaced by assets. Template scenes also get a ground collider on the
		/// SandboxGround layer and a marker under each smart object whose name contains "Cover".
		/// That layer must be in _mouseClickLayerMask for ground taps to register.
		/// </summary>
		private void SceneLoadedHandler(Scene scene, LoadSceneMode loadSceneMode)
		{
			if (!SceneHelper.SCENE_NAME_TO_SCENE_ENUM.ContainsKey(scene.name))
			{
				return;
			}
			var sceneNameEnum = SceneHelper.SCENE_NAME_TO_SCENE_ENUM[scene.name];

			if (SceneHelper.BATTLE_SCENE.Contains(sceneNameEnum)
			    || SceneHelper.TEMPLATE_SCENE.Contains(sceneNameEnum))
			{
				var spawner = UnityEngine.Object.FindObjectOfType<CoverSpawnerView>();
				if (spawner != null)
				{
					_battleTemplateService.ReplaceCoversByAssets(spawner.covers);
				}
			}

			if (SceneHelper.TEMPLATE_SCENE.Contains(sceneNameEnum))
			{
				var ground = GameObject.Find("GroundTemplate");
				if (ground != null)
				{
					var boxCollider = ground.AddComponent<BoxCollider>();
					var smoList = FindObjectsOfType<SmartObjectController>();
					var coverCollider = new List<StandaloneCoverMakerBehaviour>();
					ground.layer = LayerMask.NameToLayer("SandboxGround");
					for (int i = 0; i < smoList.Length; ++i)
					{
						if (smoList[i].name.Contains("Cover"))
						{
							var obj = Instantiate(coverMarkerPrefab, smoList[i].transform);
							var coverMaker = obj.AddComponent<StandaloneCoverMakerBehaviour>();
							coverMaker.markerCollider = obj.GetComponent<Collider>();
							coverMaker.smartObjectController = smoList[i].GetComponent<SmartObjectController>();
							coverMaker.transform.localPosition = Vector3.zero;
							coverCollider.Add(coverMaker);
						}
					}
					RegisterMarkerCollider(coverCollider);
					SetGroundCollider(boxCollider);
				}
			}
		}
		
		/// <summary>
		/// Remembers the selected UI object and switches interactable and raycastTarget on every
		/// child Text and Image. It then selects the remembered object again so the UI selection is
		/// left as it was.
		/// </summary>
		private void SetButtonInteractibility(Button button, bool interactable)
		{
			var currentSelected = (EventSystem.current == null)
				? (GameObject) null
				: EventSystem.current.currentSelectedGameObject;
			var currentSelectedEventData = (EventSystem.current == null)
				? (BaseEventData) null
				: new BaseEventData(EventSystem.current);
			button.interactable = interactable;
			var texts = button.GetComponentsInChildren<Text>();
			for (int i = 0; i < texts.Length; ++i)
			{
				texts[i].raycastTarget = interactable;
			}
			var images = button.GetComponentsInChildren<Image>();
			for (int i = 0; i < images.Length; ++i)
			{
				images[i].raycastTarget = interactable;
			}
			if (EventSystem.current != null
			    && currentSelectedEventData != null
			    && currentSelected != null)
			{
				EventSystem.current.SetSelectedGameObject(currentSelected, currentSelectedEventData);
			}
		}

		/// <summary>
		/// Locks taps and switches the lock toggle on, which shows the scenario menu through
		/// LockScenarioToggleHandler. The ToggleGroup on this GameObject is told which toggle is on
		/// so the other toggles in the group switch off.
		/// </summary>
		private void ScenarioStartedHandler()
		{
			_locked = true;
			_lockScenarioToggle.isOn = true;
			_scenarioPathText.text = string.Format("Playing scenario at '{0}'.", _sandboxModel.scenarioPath);
			gameObject.GetComponent<ToggleGroup>().NotifyToggleOn(_lockScenarioToggle);
		}

		private void ScenarioLoopedHandler()
		{
		}

		/// <summary>
		/// Unlocks taps; turning the toggle off hides the scenario menu again.
		/// </summary>
		private void ScenarioStoppedHandler()
		{
			_locked = false;
			_lockScenarioToggle.isOn = false;
		}
	}
}
