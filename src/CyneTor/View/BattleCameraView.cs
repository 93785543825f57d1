/*
 * Frames a set of tracked agents with the camera each frame while active, then lets a horizontal
 * touch drag orbit the camera between rotation anchors. Feet and head positions are cached per
 * agent id and refreshed by locomotion events. LateUpdate first computes a pan-and-zoom position
 * from the screen-space extremes of those points, then reads touch input into a 0–1 slide value,
 * then rotates that position around the point it looks at on the plane y = 0, and finally applies
 * it. Battle wave states, or agent additions in the Sandbox scene, and environment pause and
 * resume switch the activity flag.
 */
using System.Collections.Generic;
using System;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using RenleTia;
using Valmetec.View;
using ValmetecHistory.Model;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Type;
using CyneTor.Type.Enum;
using UnityEngine;
using UnityEngine.SceneManagement;
using Environment = Fentanor.AI.Core.Msa.Environment;

namespace CyneTor.View
{
	[HelpURL("https://wiki.example/confluence/display/OWL/Camera")]
	/// <summary>
	/// While activated, this view tries to frame at best the tracked agents' world positions.
	/// </summary>
	public class BattleCameraView : AbstractView
	{
		/*
		===============================
		VARIABLES
		===============================
		*/
		[Tooltip("Top screen margin (%)")]
		[Range(0.02f, 0.9f)]
		public float topScreenMargin;

		/// <summary>
		/// Each margin scales the half field of view used for its edge by (1 - margin); with a 90°
		/// horizontal field and a left margin of 0.1, the left edge ray sits at 40.5° instead of
		/// 45°.
		/// </summary>
		[Tooltip("Bottom screen margin (%)")]
		[Range(0.02f, 0.9f)]
		public float bottomScreenMargin;

		[Tooltip("Left screen margin (%)")]
		[Range(0.02f, 0.9f)]
		public float leftScreenMargin;

		[Tooltip("Right screen margin (%)")]
		[Range(0.02f, 0.9f)]
		public float rightScreenMargin;

		[Header("Main settings")]
		[Tooltip("Camera speed (damped)")]
		public float cameraSpeed = 1f;

		/// <summary>
		/// Measured along the camera's forward ray down to the plane y = 0; a framed position
		/// closer than this is pushed back along that ray.
		/// </summary>
		[Tooltip("Minimum distance between camera and target (floor)")]
		public float minimumDistance = 1f;

		[Space]
		[Header("Rotation")]
		[Tooltip("Rotation speed (linear)")]
		public float rotationSpeed = 1f;

		/// <summary>
		/// Only each anchor's localPosition is used, as an offset from the ground point the camera
		/// looks at; the 0–1 slide value is spread evenly over the list, and orientation indexes
		/// it, so it needs at least one entry.
		/// </summary>
		[Tooltip("Defines all rotation anchors")]
		public List<Transform> rotationAnchors = new List<Transform>();

		/// <summary>
		/// snappingDistance is divided by (anchor count + 1) to get the window around each anchor
		/// inside which the slide value is pulled toward it.
		/// </summary>
		[Space]
		[Header("Snapping")]
		[Tooltip("Snapping distance")]
		[Range(0f, 1f)]
		public float snappingDistance;

		[Tooltip("Snapping speed (damped)")]
		public float snappingSpeed = 1f;

		private readonly float DELTA_LERP_END = 0.01f;

		/// <summary>
		/// Must match the two entries, feet and head, kept in each list of
		/// _agentIdToWorldPositions.
		/// </summary>
		private readonly int POSITIONS_PER_AGENTS = 2;

		private Quaternion _defaultRotation = Quaternion.identity;
		private Vector3    _defaultPosition = Vector3.zero;

		private Camera _camera;
        
		private bool _activated;
        /// <summary>
        /// These two flags gate the screen-space extreme search: it reruns after an agent moves or
        /// is removed, or after the last move changed the camera's rotation, since screen
        /// coordinates depend on both.
        /// </summary>
        private bool _agentWorldPositionsDirty = true;
        private bool _rotationDirty = true;

        /// <summary>
        /// Added to an agent's position to get its second tracked point, so both feet and head are
        /// kept in frame.
        /// </summary>
        private readonly Vector3 DELTA_SOLDIER_HEIGHT = new Vector3(0, 2f, 0);

		/// <summary>
		/// _ratio is the width over height of the screen box around all tracked points;
		/// _slidePosition is the 0–1 place along the rotation anchors, set by dragging and
		/// snapping.
		/// </summary>
		private float   _ratio;
		private float   _slidePosition;
		private float   _oldInputPosition;
		private bool    _slidePositionDirty;

		/// <summary>
		/// World positions of the tracked points that were leftmost, rightmost, highest and lowest
		/// on screen at the last extreme search.
		/// </summary>
		private Vector3 _mostLeftAgentWorldPosition   = Vector3.zero;
		private Vector3 _mostRightAgentWorldPosition  = Vector3.zero;
		private Vector3 _mostTopAgentWorldPosition    = Vector3.zero;
		private Vector3 _mostBottomAgentWorldPosition = Vector3.zero;

		private List<Agent> _agents = new List<Agent>();
		/// <summary>
		/// Agent id to [position, position + DELTA_SOLDIER_HEIGHT]; LateUpdate does nothing with
		/// fewer than two entries.
		/// </summary>
		private Dictionary<uint, List<Vector3>> _agentIdToWorldPositions = new Dictionary<uint, List<Vector3>>();

		private ArenaModel _arenaModel;
		private BattleModel _battleModel;
		private ApplicationStateHistoryModel _applicationStateHistoryModel;
		
		private Environment _environment;

		/*
		===============================
		MCV
		===============================
		*/

		public override void Initialize()
		{
			// The arena model is required; the battle and application-state models are fetched
			// only when a battle model exists, so both stay null otherwise.
			_arenaModel = WaitModel<ArenaModel>();
			if (ModelExists<BattleModel>())
			{
				_battleModel = WaitModel<BattleModel>();
				_applicationStateHistoryModel = GetModel<ApplicationStateHistoryModel>();
			}

			_camera = GetComponentInChildren<Camera>();
			_defaultRotation = _camera.transform.rotation;
			_defaultPosition = _camera.transform.position;

			Dispatcher.Dispatch(new CameraRegisterEvent(CameraEvent.REGISTER_CAMERA, CameraEnum.BATTLE, _camera));
		}

		public override void InitializationComplete()
		{
			if (_applicationStateHistoryModel != null)
			{
				// Each binding here is followed by a direct call so the current state is applied
				// at once, not only on the next change.
				_applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);
				ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);
			}

			_environment = EnvironmentManager.instance.GetEnvironment(0);

			_arenaModel.currentArenaEntered.Bind(OnArenaEntered);
			OnArenaEntered(_arenaModel.currentArena);
			// Outside the Sandbox scene wave states drive tracking; in Sandbox each added agent is
			// tracked and the view is active from the start.
			if (SceneManager.GetActiveScene().name != "Sandbox")
            {
				_battleModel.battleStateChanged.Bind(BattleStateChangedHandler);
				BattleStateChangedHandler(_battleModel.battleState);
            }
            else
            {
				_environment.agentAdded.Bind(AgentAddedHandler);
				SetActivate(true);
			}
			
			_environment.agentRemoved.Bind(AgentRemovedHandler);
			
			_environment.paused.Bind(EnvironmentPausedHandler);
			_environment.resumed.Bind(EnvironmentResumedHandler);
		}

		private void OnArenaEntered(ArenaConfig arenaConfig)
		{
			if (arenaConfig != null && arenaConfig.settings != null)
			{
				_camera.backgroundColor = arenaConfig.settings.fogColor;
			}
		}

		public void ApplicationStateChangedHandler(int state)
		{
			if (state == (int) ApplicationStateEnum.BATTLE)
			{
				Dispatcher.Dispatch(new CameraEvent(CameraEvent.ACTIVATE_CAMERA, CameraEnum.BATTLE));
			}
		}

		/*
		===============================
		BUSINESS LOGIC
		===============================
		*/
		public void LateUpdate()
		{
			// Needs at least two tracked agents. Order matters: pan and zoom use the current
			// rotation, input then updates the slide value, and orientation uses that value to
			// orbit the new position.
			if (_activated && _agentIdToWorldPositions != null && _agentIdToWorldPositions.Count > 1)
			{
				var finalPosition = Vector3.zero;
				var orientedTarget = Vector3.zero;
				
				finalPosition = GetCameraPositionAfterPanAndZoom();
				CaptureInput();
				GetCameraPositionAfterOrientation(ref finalPosition, ref orientedTarget);

				MoveCamera(finalPosition, orientedTarget);
			}
		}

		private void AgentAddedHandler(Agent agent)
		{
			// Only agents with a LocomotionModule are tracked, since its moved event keeps their
			// cached points current; the list is seeded with two entries before indices 0 and 1
			// are written.
			LocomotionModule moduleLoco = agent.GetModule<LocomotionModule>();
			if (moduleLoco != null)
			{
				moduleLoco.moved.Bind(AgentMovedHandler);

				_agentIdToWorldPositions[agent.id] = new List<Vector3>();
				_agentIdToWorldPositions[agent.id].Add(Vector3.zero);
				_agentIdToWorldPositions[agent.id].Add(Vector3.zero);
				
				ComputeWorldPositionsFromAgent(agent);

				SetAgentIdToWorldPositionsDictionary(_agentIdToWorldPositions);
			}
		}

		public void SetPosition()
		{
			_camera.transform.position = _defaultPosition;
			_camera.transform.rotation = _defaultRotation;

			_slidePosition = 0f;
		}

		public void SetActivate(bool activated)
		{
			_activated = activated;
		}

		public void SetAgentIdToWorldPositionsDictionary(Dictionary<uint, List<Vector3>> agentIdToWorldPositions)
		{
			_agentIdToWorldPositions = agentIdToWorldPositions;
		}

		public void DirtyAgentWorldPositions()
		{
			_agentWorldPositionsDirty = true;
		}

		private void BattleStateChangedHandler(BattleStateEnum battleState)
		{
			// Reads the model's state rather than the argument. START_WAVE rebuilds the tracked
			// set and resets the pose before activating; END_WAVE only stops updates, leaving the
			// camera where it is.
			if (_battleModel.battleState == BattleStateEnum.START_WAVE)
			{
				InitializeAgentLists();
				SetPosition();
				SetActivate(true);
			}
			else if (_battleModel.battleState == BattleStateEnum.END_WAVE) 
			{
				SetActivate(false);
			}
		}

		public void InitializeAgentLists()
		{
			_agents.Clear();
			_agentIdToWorldPositions.Clear();

			var agentCount = 0;

			// Members of the referee job are removed from the merged blue and red lists, so they
			// never affect framing.
			List<Agent> prohibitedAgents = _environment.GetJobByName(JobHelper.REFEREE).agents;

			_agents.AddRange(_environment.GetTeamByName(TeamHelper.BLUE).agents);
			_agents.AddRange(_environment.GetTeamByName(TeamHelper.RED).agents);

			agentCount = prohibitedAgents.Count;
			for (int i = 0; i < agentCount; i++)
			{
				_agents.Remove(prohibitedAgents[i]);
			}

			agentCount = _agents.Count;
			for (int i = 0; i < agentCount; i++)
			{
				_agents[i].GetModule<LocomotionModule>().moved.Bind(AgentMovedHandler);
				
				_agentIdToWorldPositions[_agents[i].id] = new List<Vector3>();
				_agentIdToWorldPositions[_agents[i].id].Add(Vector3.zero);
				_agentIdToWorldPositions[_agents[i].id].Add(Vector3.zero);
				
				ComputeWorldPositionsFromAgent(_agents[i]);
			}

			SetAgentIdToWorldPositionsDictionary(_agentIdToWorldPositions);
		}

		private void AgentMovedHandler(LocomotionModule module)
		{
			ComputeWorldPositionsFromAgent(module.owner);
		}

		private void ComputeWorldPositionsFromAgent(Agent agent)
		{
			// Each move overwrites both points and flags the extreme search to rerun on the next
			// LateUpdate.
			_agentIdToWorldPositions[agent.id][0] = agent.actor.position;
			_agentIdToWorldPositions[agent.id][1] = agent.actor.position + DELTA_SOLDIER_HEIGHT;

			DirtyAgentWorldPositions();
		}

		private void AgentRemovedHandler(Agent agent)
		{
			if (_agents.Contains(agent))
			{
				_agents.Remove(agent);
				_agentIdToWorldPositions.Remove(agent.id);
				DirtyAgentWorldPositions();
			}
		}

		private void EnvironmentPausedHandler(Environment a)
		{
			SetActivate(false);
		}
		private void EnvironmentResumedHandler(Environment a)
		{
			SetActivate(true);
		}

		public void OnDestroy()
		{
			// Handlers are unbound only when registered, because agentAdded and battleStateChanged
			// are bound under opposite scene conditions.
			if (_arenaModel != null)
			{
				if (_arenaModel.currentArenaEntered.HasCallback(OnArenaEntered))
				{
					_arenaModel.currentArenaEntered.Unbind(OnArenaEntered);
				}
			}

			if (_battleModel != null)
			{
				if (_battleModel.battleStateChanged.HasCallback(BattleStateChangedHandler))
				{
					_battleModel.battleStateChanged.Unbind(BattleStateChangedHandler);
				}
			}

			if (_environment != null)
			{
				if (_environment.agentAdded.HasCallback(AgentAddedHandler))
				{
					_environment.agentAdded.Unbind(AgentAddedHandler);
				}
				if (_environment.agentRemoved.HasCallback(AgentRemovedHandler))
				{
					_environment.agentRemoved.Unbind(AgentRemovedHandler);
				}
				if (_environment.paused.HasCallback(EnvironmentPausedHandler))
				{
					_environment.paused.Unbind(EnvironmentPausedHandler);
				}
				if (_environment.resumed.HasCallback(EnvironmentResumedHandler))
				{
					_environment.resumed.Unbind(EnvironmentResumedHandler);
				}
			}
		}

		private Vector3 GetCameraPositionAfterPanAndZoom()
		{
			var finalPosition = Vector3.zero;
			var desiredHorizontalPosition = Vector3.zero;
			var desiredVerticalPosition = Vector3.zero;
			float distanceToFloor = 0f;

			// Without a position or rotation change the cached extremes and _ratio are reused.
			if(_rotationDirty || _agentWorldPositionsDirty)
			{
				GetFarestAgentWorldPositions();
				_rotationDirty = false;
				_agentWorldPositionsDirty = false;
			}

			desiredHorizontalPosition = GetCameraHorizontalOptimalPosition();
			desiredVerticalPosition = GetCameraVerticalOptimalPosition();

			// Moves the horizontal solution along the camera's up axis onto the plane through the
			// vertical solution, joining the sideways placement of one with the height of the
			// other.
			finalPosition = ProjectWorldPositionToPlan(desiredHorizontalPosition, desiredVerticalPosition, _camera.transform.up);

			// Distance along forward down to y = 0, positive when looking down. Example: y = 3 and
			// forward.y = -0.5 give 6; with minimumDistance 8 the position moves 2 units back
			// along forward.
			distanceToFloor = -finalPosition.y / _camera.transform.forward.y;
			if (distanceToFloor <= minimumDistance)
			{
				finalPosition -= _camera.transform.forward * (minimumDistance - distanceToFloor);
			}

			// Damped move: each frame covers deltaTime * cameraSpeed of the remaining gap, Lerp
			// clamping that factor to at most 1.
			finalPosition = Vector3.Lerp(_camera.transform.position, finalPosition, Time.deltaTime * cameraSpeed);

			return finalPosition;
		}

		/// <summary>
		/// Each tracked point is projected to screen pixels with the current camera, and each
		/// extreme keeps the world position that produced it. Ratio example: x from 100 to 500 and
		/// y from 200 to 400 give 400 / 200 = 2.
		/// </summary>
		private void GetFarestAgentWorldPositions()
		{
			var minX = float.MaxValue;
			var maxX = float.MinValue;
			var maxY = float.MinValue;
			var minY = float.MaxValue;

			var viewPortPoint = Vector3.zero;

            foreach (var agentPositions in _agentIdToWorldPositions.Values)
            {
				for (int i = 0; i < POSITIONS_PER_AGENTS; i++)
				{
					viewPortPoint = _camera.WorldToScreenPoint(agentPositions[i]);

					if (viewPortPoint.x < minX)
					{
						minX = viewPortPoint.x;
						_mostLeftAgentWorldPosition = agentPositions[i];
					}

					if (viewPortPoint.y > maxY)
					{
						maxY = viewPortPoint.y;
						_mostTopAgentWorldPosition = agentPositions[i];
					}

					if (viewPortPoint.x > maxX)
					{
						maxX = viewPortPoint.x;
						_mostRightAgentWorldPosition = agentPositions[i];
					}

					if (viewPortPoint.y < minY)
					{
						minY = viewPortPoint.y;
						_mostBottomAgentWorldPosition = agentPositions[i];
					}
				}
            }

			_ratio = (maxX - minX) / (maxY - minY);
		}

		private Vector3 GetCameraHorizontalOptimalPosition()
		{
			var mostLeftWorldPositionOnLeftIntersection = ProjectWorldPositionToPlan(_mostLeftAgentWorldPosition, _camera.transform.position, _camera.transform.up);
			var mostRightWorldPositionOnRightIntersection = ProjectWorldPositionToPlan(_mostRightAgentWorldPosition, _camera.transform.position, _camera.transform.up);

			float horizontalFOV = 0f;

			// The horizontal field comes from the smaller of the screen aspect and the agents'
			// width/height ratio.
			if (_ratio > _camera.aspect)
			{
				horizontalFOV = ComputeHorizontalFOV(_camera.aspect);
			}
			else
			{
				horizontalFOV = ComputeHorizontalFOV(_ratio);
			}

			// Edge rays pulled inward by their margins. The result is where a line through the
			// rightmost point along rightCamDir meets one through the leftmost point along
			// leftCamDir in x and y, so from there both points sit on those rays.
			Vector3 leftCamDir = _camera.transform.rotation * Quaternion.Euler(0, -horizontalFOV * (1 - leftScreenMargin) / 2, 0) * new Vector3(0, 0, 1);
			Vector3 rightCamDir = _camera.transform.rotation * Quaternion.Euler(0, horizontalFOV * (1 - rightScreenMargin) / 2, 0) * new Vector3(0, 0, 1);

			float lambda = SolveTwoUnknownEquations
				(
					mostLeftWorldPositionOnLeftIntersection.x,
					leftCamDir.x,
					mostRightWorldPositionOnRightIntersection.x,
					rightCamDir.x,
					mostLeftWorldPositionOnLeftIntersection.y,
					leftCamDir.y,
					mostRightWorldPositionOnRightIntersection.y,
					rightCamDir.y
				);

			return mostRightWorldPositionOnRightIntersection - lambda * rightCamDir;
		}

		private Vector3 GetCameraVerticalOptimalPosition()
		{
			var mostTopWorldPositionOnLeftIntersection = ProjectWorldPositionToPlan(_mostTopAgentWorldPosition, _camera.transform.position, _camera.transform.right);
			var mostBottomWorldPositionOnRightIntersection = ProjectWorldPositionToPlan(_mostBottomAgentWorldPosition, _camera.transform.position, _camera.transform.right);

			var verticalFOV = _camera.fieldOfView;

			// When the agents' box is wider than the screen the vertical field shrinks by aspect /
			// ratio: 60° with aspect 1.78 and ratio 3.56 gives 30°.
			if (_ratio < _camera.aspect)
			{
				verticalFOV = _camera.fieldOfView;
			}
			else
			{
				verticalFOV = _camera.fieldOfView * (_camera.aspect / _ratio);
			}

			// Same construction as the horizontal case, pitching forward up for the top edge and
			// down for the bottom one, in a plane normal to the camera's right axis.
			Vector3 topCamDir = _camera.transform.rotation * Quaternion.Euler(-verticalFOV * (1 - topScreenMargin) / 2, 0, 0) * new Vector3(0, 0, 1);
			Vector3 bottomCamDir = _camera.transform.rotation * Quaternion.Euler(verticalFOV * (1 - bottomScreenMargin) / 2, 0, 0) * new Vector3(0, 0, 1);

			float lambda = SolveTwoUnknownEquations
				(
					mostTopWorldPositionOnLeftIntersection.x,
					topCamDir.x,
					mostBottomWorldPositionOnRightIntersection.x,
					bottomCamDir.x,
					mostTopWorldPositionOnLeftIntersection.y,
					topCamDir.y,
					mostBottomWorldPositionOnRightIntersection.y,
					bottomCamDir.y
				);

			return mostBottomWorldPositionOnRightIntersection - lambda * bottomCamDir;
		}

		/// <summary>
		/// Solves a - mu*b = c - lambda*d and e - mu*f = g - lambda*h for lambda, intersecting two
		/// lines in x and y only. Example: points (0,0) and (4,0) with directions (1,1) and (-1,1)
		/// give lambda = 4 / -2 = -2, and (4,0) - (-2)(-1,1) = (2,2). Parallel directions give a
		/// zero denominator.
		/// </summary>
		private float SolveTwoUnknownEquations(float a, float b, float c, float d, float e, float f, float g, float h)
		{
			return (-a * f + c * f + e * b - g * b) / (d * f - h * b);
		}

		/// <summary>
		/// 2·atan(tan(vfov/2)·ratio): 60° with ratio 1.732 gives tan 30° · 1.732 ≈ 1, so 90°.
		/// </summary>
		private float ComputeHorizontalFOV(float ratio)
		{
			float fovWTan = Mathf.Tan(_camera.fieldOfView * Mathf.Deg2Rad / 2) * ratio;
			float newFov = 2 * Mathf.Atan(fovWTan);

			return Mathf.Rad2Deg * newFov;
		}

		/// <summary>
		/// Orthogonal projection onto the plane through planPosition; planNormal must be unit
		/// length, as the camera's up and right axes are.
		/// </summary>
		private Vector3 ProjectWorldPositionToPlan(Vector3 position, Vector3 planPosition, Vector3 planNormal)
		{
			var localSpacePosition = position - planPosition;
			var dt = Vector3.Dot(localSpacePosition, planNormal);
			return position - dt * planNormal;
		}

		private void CaptureInput()
		{
			// Only the first touch is read, and only while it moves; a still finger neither drags
			// nor snaps, and snapping runs only with no touches.
			if (Input.touchCount > 0)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Moved)
				{
					ManageInput(Input.GetTouch(0).deltaPosition.x);
				}
			}
			else
			{
				SnapInput();
			}
		}

		private void ManageInput(float delta)
		{
			// Dragging a full screen width changes the slide by rotationSpeed; dragging right
			// lowers it.
			_slidePosition -= delta / Screen.width * rotationSpeed;
			_slidePosition = Mathf.Clamp(_slidePosition, 0f, 1f);
			_slidePositionDirty = true;
		}

		private void SnapInput()
		{
			if (_slidePositionDirty)
			{
				// Anchors sit evenly at i / (count - 1). Example: 3 anchors at 0, 0.5 and 1 with
				// snappingDistance 0.8 give a window of 0.2, so a slide of 0.6 is pulled toward
				// 0.5 until within DELTA_LERP_END.
				var count = rotationAnchors.Count;
				for (var i = 0; i < count; ++i)
				{
					var anchorValue = i / (count - 1f);
					if (Mathf.Abs(_slidePosition - anchorValue) < snappingDistance / (count + 1f))
					{
						_slidePosition = Mathf.Lerp(_slidePosition, anchorValue, Time.deltaTime * snappingSpeed);
						if (Mathf.Abs(_slidePosition - anchorValue) < DELTA_LERP_END)
						{
							_slidePositionDirty = false;
						}
						return;
					}
				}

				// No anchor close enough: the slide stays and snapping stops until the next drag.
				_slidePositionDirty = false;
			}
		}
        
        private void GetCameraPositionAfterOrientation(ref Vector3 cameraPosition, ref Vector3 orientedTarget)
        {
            // With 3 anchors and slide 0.75, anchorValue 1.5 blends anchors 1 and 2 half and half.
            var anchorValue = (rotationAnchors.Count - 1) * _slidePosition;
            
            var firstIndex = Mathf.FloorToInt(anchorValue);
            var secondIndex = Mathf.CeilToInt(anchorValue);
            
            var rotationPoint = Vector3.zero;
            // The pivot is where the forward ray meets y = 0; when the camera does not look down
            // it stays at the origin.
            if (_camera.transform.forward.y < 0)
            {
                rotationPoint = cameraPosition - _camera.transform.forward * (cameraPosition.y / _camera.transform.forward.y);
            }
            var newTarget = rotationPoint + rotationAnchors[firstIndex].localPosition + (rotationAnchors[secondIndex].localPosition - rotationAnchors[firstIndex].localPosition) * (anchorValue - (float)firstIndex);
            
            var distance = (rotationPoint - cameraPosition).magnitude;

            var refCam = (rotationPoint - newTarget).normalized;

            // Keeps the distance to the pivot but moves the camera onto the ray from the pivot
            // toward newTarget, so the blended anchor offset sets the orbit direction; the camera
            // then looks at the pivot.
            cameraPosition = rotationPoint - refCam * distance;

            orientedTarget = rotationPoint;
        }

        private void MoveCamera(Vector3 finalPosition, Vector3 target)
        {
            // A NaN from the framing divisions resets to the starting pose instead of being
            // applied.
            if (float.IsNaN(finalPosition.x) || float.IsNaN(finalPosition.y) || float.IsNaN(finalPosition.z))
            {
                _camera.transform.position = _defaultPosition;
                _camera.transform.rotation = _defaultRotation;
                return;
            }
            var quaternionBeforeMove = _camera.transform.rotation;

            _camera.transform.position = finalPosition;
            _camera.transform.LookAt(target);

            // A new rotation changes screen projections, so the extremes are searched again next
            // frame.
            if (quaternionBeforeMove != _camera.transform.rotation)
            {
                _rotationDirty = true;
            }
        }
    }
}
