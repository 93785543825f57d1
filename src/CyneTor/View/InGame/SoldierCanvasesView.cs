/*
 * Places one screen-space canvas over each soldier of the battle environment and keeps the
 * canvases positioned and depth-ordered every frame. Setup waits on two flags: the battle camera
 * becoming active, and the battle state reaching START_WAVE. When both are set, OnReady creates a
 * canvas per soldier and hands the agent to the soldier views below this object. Three lists are
 * kept in step by index (canvases, squared camera distances and height offsets), so every add,
 * remove and swap must touch all three. Canvases are destroyed when a soldier is killed or the
 * wave ends.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using RenleTia;
using Valmetec.Event;
using Valmetec.View;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Type;
using CyneTor.UnityComponent.InGame;
using UnityEngine;

namespace CyneTor.View.InGame
{
	public class SoldierCanvasesView : AbstractView
	{
		/// <summary>
		/// Height above the shadow transform at which a canvas is anchored, keyed by morphology. A
		/// soldier whose morphology is not a key throws when its canvas is created.
		/// </summary>
		private readonly Dictionary<string, float> STANDING_HEIGHT_OFFSETS = new Dictionary<string, float>() {
			{ MorphologyHelper.FEM_STD, 1.3f },
			{ MorphologyHelper.MAN_STD, 1.3f },
			{ MorphologyHelper.MAN_HVY, 1.7f }
		};

		[SerializeField] private GameObject _soldierCanvasPrefab;

		protected Fentanor.AI.Core.Msa.Environment _environment;
		protected Camera _camera;

		private BattleModel _battleModel;
		private CameraModel _cameraModel;
		/// <summary>
		/// Keyed by agent id and never cleared, so a soldier seen in an earlier wave reuses its
		/// cached offset and shadow transform.
		/// </summary>
		private Dictionary<uint, HeighOffsets> _heightOffsets = new Dictionary<uint, HeighOffsets>();
		private Dictionary<uint, Transform> _transformOffsets = new Dictionary<uint, Transform>();
		private List<SoldierCanvasBehaviour> _soldierCanvases = new List<SoldierCanvasBehaviour>();
		private List<float> _squareDistances = new List<float>();
		private List<float> _currentHeightOffsets = new List<float>();
		private bool _battleInitialized;
		private bool _cameraInitialized;
		
		
		public override void Initialize()
		{
			// Only environment 0 is looked up here. If it is missing, the first environmentAdded
			// event supplies one, whatever its layer id.
			_environment = Fentanor.AI.Core.Msa.EnvironmentManager.instance.GetEnvironment(0);
			if (_environment == null) { // if environment 0 isn't setup yet, we want to know when it's available
				Fentanor.AI.Core.Msa.EnvironmentManager.instance.environmentAdded.Bind(OnEnvironmentAdded);
			}
			
			_battleModel = WaitModel<BattleModel>();
			_cameraModel = GetModel<CameraModel>();
			
			// Either wait for the camera model to report the battle camera, or run the handler
			// now; the handler ignores its argument and checks the model itself.
			if (_cameraModel.GetActiveCamera() == null || !_cameraModel.IsActiveCamera(CameraEnum.BATTLE)) {
				_cameraModel.cameraChanged.Bind(OnCameraChanged);
			} else {
				OnCameraChanged(null);
			}
		}


		public override void InitializationComplete()
		{
			_camera = _cameraModel.GetCamera(CameraEnum.BATTLE);
			
			_battleModel.battleStateChanged.Bind(OnBattleStateChanged);
			// Replays START_WAVE for a wave that began before this binding.
			if (_battleModel.battleState == BattleStateEnum.START_WAVE) {
				OnBattleStateChanged(BattleStateEnum.START_WAVE);
			}
		}


		private void OnEnvironmentAdded(int layerId)
		{
			Fentanor.AI.Core.Msa.EnvironmentManager.instance.environmentAdded.Unbind(OnEnvironmentAdded);
			_environment = Fentanor.AI.Core.Msa.EnvironmentManager.instance.GetEnvironment(layerId);
		}


		private void OnCameraChanged(Camera camera)
		{
			if (_cameraModel.IsActiveCamera(CameraEnum.BATTLE)) {
				_cameraModel.cameraChanged.Unbind(OnCameraChanged);
				_cameraInitialized = true;
				
				if (IsReady()) {
					OnReady();
				}
			}
		}


		private void OnBattleStateChanged(BattleStateEnum battleState)
		{
			if (battleState == BattleStateEnum.START_WAVE)
			{
				_battleInitialized = true;
				
				if (IsReady())
				{
					OnReady();
				}
			}
			else if (battleState == BattleStateEnum.END_WAVE)
			{
				// At wave end each soldier's canvas is destroyed, then the lists are cleared to
				// drop entries for agents no longer in the environment. The camera flag stays set,
				// so the next START_WAVE alone rebuilds the canvases.
				AgentSet soldiers = GetSoldiers();
				if (soldiers != null)
				{
					foreach (Agent soldier in soldiers)
					{
						DestroyCanvas(soldier);
					}
				}
				
				_soldierCanvases.Clear();
				_squareDistances.Clear();
				_currentHeightOffsets.Clear();
				_battleInitialized = false;
			}
		}


		private bool IsReady()
		{
			bool status = true;
			// == binds tighter than &&, so this is true only when both flags are true.
			return _battleInitialized && _cameraInitialized == status;
		}
		
		
		protected virtual void OnDestroy()
		{
			if (Fentanor.AI.Core.Msa.EnvironmentManager.instance.environmentAdded.HasCallback(OnEnvironmentAdded))
			{
				Fentanor.AI.Core.Msa.EnvironmentManager.instance.environmentAdded.Unbind(OnEnvironmentAdded);
			}
			
			if (_battleModel != null && _battleModel.battleStateChanged.HasCallback(OnBattleStateChanged))
			{
				_battleModel.battleStateChanged.Unbind(OnBattleStateChanged);
			}
			
			if (_cameraModel != null && _cameraModel.cameraChanged.HasCallback(OnCameraChanged)) {
				_cameraModel.cameraChanged.Unbind(OnCameraChanged);
			}
			
			AgentSet soldiers = GetSoldiers();
			if (soldiers != null)
			{
				foreach (Agent soldier in soldiers)
				{
					AiModule.HealthModule healthModule = soldier.GetModule<AiModule.HealthModule>();
					if (healthModule.killed.HasCallback(OnSoldierKilled))
					{
						healthModule.killed.Unbind(OnSoldierKilled);
					}
				}
			}
		}


		/// <summary>
		/// Keeps only agents whose job is soldier; returns null until an environment is known.
		/// </summary>
		private AgentSet GetSoldiers()
		{
			if (_environment != null)
			{
				AgentSet copy = new AgentSet(_environment.agents);
				return copy.Where(delegate(Agent agent)
				{
					return agent.job.name == JobHelper.SOLDIER;
				});
			}

			return null;
		}


		private void OnReady()
		{
			AgentSet soldiers = GetSoldiers();
			foreach (Agent soldier in soldiers)
			{
				InstantiateCanvas(soldier);
			}
		}


		protected void InstantiateCanvas(Agent agent)
		{
			GameObject agentCanvas = Instantiate(_soldierCanvasPrefab, transform);
			SoldierCanvasBehaviour agentCanvasBehaviour = agentCanvas.GetComponent<SoldierCanvasBehaviour>();
			agentCanvasBehaviour.agentId = agent.id;
			agentCanvasBehaviour.actor = agent.actor.gameObject;

			List<AbstractSoldierView> soldierViews = new List<AbstractSoldierView>();
			// The search includes inactive objects and every canvas under this view, earlier ones
			// too. The shown soldier views ignore SetAgent once they hold an agent, so only the
			// new canvas's views take this one.
			GetComponentsInChildren(true, soldierViews);
			
			for (int k = soldierViews.Count, i = 0; i < k; i++)
			{
				soldierViews[i].SetAgent(_environment, agent);
			}
			
			_soldierCanvases.Add(agentCanvasBehaviour);
			_squareDistances.Add(0);

			// On first sight of an agent, its offset comes from the blackboard soldier config's
			// morphology (MAN_HVY gives 1.7), and its shadow transform is cached as the anchor.
			// Later waves reuse both.
			if (!_heightOffsets.ContainsKey(agent.id))
			{
				BlackboardModule blackboardModule = agent.GetModule<BlackboardModule>();
				SoldierConfig soldierConfig = blackboardModule.data.Get<SoldierConfig>(BlackboardHelper.SOLDIER);
				float standingHeightOffset = STANDING_HEIGHT_OFFSETS[soldierConfig.morphology];
				_heightOffsets.Add(agent.id, new HeighOffsets {
					standingHeightOffset = standingHeightOffset,
				});
				Transform shadow = agent.actor.transform.GetChild(0).GetChild(0); // shadow is the very first child of the very first child of the soldier's prefab
				_transformOffsets.Add(agent.id, shadow);
				_currentHeightOffsets.Add(standingHeightOffset);
			}
			else
			{
				_currentHeightOffsets.Add(_heightOffsets[agent.id].standingHeightOffset);
			}

			AiModule.HealthModule healthModule = agent.GetModule<AiModule.HealthModule>();
			healthModule.killed.Bind(OnSoldierKilled);
			
			Dispatcher.Dispatch(new CanvasEvent(CanvasEvent.CANVAS_ADDED, agent.id, agentCanvas));
		}


		protected void DestroyCanvas(Agent agent)
		{
			// Removes the first canvas matching the agent from all three lists at the same index,
			// then stops. An agent with no canvas is a no-op.
			for (int k = _soldierCanvases.Count, i = 0; i < k; i++)
			{
				if (_soldierCanvases[i] != null && _soldierCanvases[i].agentId == agent.id)
				{
					Dispatcher.Dispatch(new CanvasEvent(CanvasEvent.CANVAS_REMOVED, agent.id, null));
					Destroy(_soldierCanvases[i].gameObject);
					_soldierCanvases.RemoveAt(i);
					_squareDistances.RemoveAt(i);
					_currentHeightOffsets.RemoveAt(i);
					break;
				}
			}
		}
		
		
		private void Update()
		{
			if (_camera != null)
			{
				Vector3 uiPosition;
				int k = _soldierCanvases.Count;
				for (int x = 0; x < k; x++)
				{
					GameObject actor = _soldierCanvases[x].actor;
					if (actor != null)
					{
						// The anchor is the cached shadow position raised by that index's height
						// offset: a shadow at y 0 with offset 1.3 projects the point at y 1.3.
						Vector3 position = _transformOffsets[_soldierCanvases[x].agentId].position;
						position.y += _currentHeightOffsets[x];
						uiPosition = _camera.WorldToScreenPoint(position);
						_soldierCanvases[x].SetScreenPosition(uiPosition);
						
						// also compute soldierCanvas square distance to camera for ordering purpose
						_squareDistances[x] = (actor.transform.position.x - _camera.transform.position.x) * (actor.transform.position.x - _camera.transform.position.x) + (actor.transform.position.z - _camera.transform.position.z) * (actor.transform.position.z - _camera.transform.position.z);
					}
					else
					{
						// A missing actor gets the largest distance, so the sort moves its canvas
						// to the front.
						_squareDistances[x] = float.MaxValue;
					}
				}

				// bubble sort to order soldierCanvas by render order i.e: furthest (square) distance to camera first
				for (int i = 1; i <= k-1; i++)
				{
					for (int j = 0; j <= k-i-1; j++)
					{
						// Sorts in descending order: distances 25 then 100 swap, so 100 sits at
						// index 0. Each swap moves the height offset with its canvas and sets both
						// swapped canvases' sortingOrder to their new indices.
						if (_squareDistances[j] < _squareDistances[j+1])
						{
							SoldierCanvasBehaviour tmp = _soldierCanvases[j+1];
							float tmpSquareDistance = _squareDistances[j+1];
							float tmpHeightOffset = _currentHeightOffsets[j+1];
							_soldierCanvases[j+1] = _soldierCanvases[j];
							_squareDistances[j+1] = _squareDistances[j];
							_currentHeightOffsets[j+1] = _currentHeightOffsets[j];
							_soldierCanvases[j+1].sortingOrder = j+1;
							_soldierCanvases[j] = tmp;
							_squareDistances[j] = tmpSquareDistance;
							_currentHeightOffsets[j] = tmpHeightOffset;
							_soldierCanvases[j].sortingOrder = j;
						}
					}
				}
			}
		}
		
		
		private struct HeighOffsets
		{
			public float standingHeightOffset;
		}


		/// <summary>
		/// Unbinds first so this runs once per binding, then removes that soldier's canvas; a
		/// canvas in a later wave binds again.
		/// </summary>
		protected virtual void OnSoldierKilled(AiModule.HealthModule healthModule)
		{
			healthModule.killed.Unbind(OnSoldierKilled);
			DestroyCanvas(healthModule.owner);
		}
	}
}
