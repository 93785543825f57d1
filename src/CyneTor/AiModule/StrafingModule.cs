/*
 * Drives a soldier agent's strafing and standing aim from its target, its pace and a caller's
 * strafe or sprint wish, by writing Animator parameters and locomotion engine speeds. Initialize
 * defers setup until the locomotion, target, navigation, health and animation modules exist on the
 * owner, then binds their signals and replays the current target and pace. Each of these inputs
 * funnels into UpdateStraf and UpdateAim, which switch strafing (pace id above zero) or aiming
 * (pace id zero) on or off and bind per-update callbacks to the environment's updateEnded. On
 * death, clips chosen by the last pose index replace the death states through an override
 * controller.
 */
using Fentanor;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using SmartObjectComponent = Fentanor.AI.Core.Msa.SmartObjectComponent;
using Fentanor.Type;
using System;
using System.Collections.Generic;
using UnityEngine;
using CyneTor.Helper;
using CyneTor.Type;

namespace CyneTor.AiModule
{
    public class StrafingModule : AbstractModule
	{
		private LocomotionModule _locomotionModule;
		private TargetModule _targetModule;
		private AnimationModule _animationModule;
		private HealthModule _healthModule;
		/// <summary>
		/// Zero when the pace is null; zero selects aiming, anything above zero selects strafing.
		/// </summary>
		private uint _currentPaceId;
		private Agent _targetAgent;
		private bool _wantStraf;
		/// <summary>
		/// These two flags stop MoveStrafing and AimTarget from being bound to updateEnded twice.
		/// </summary>
		private bool _isStrafing;
		private bool _isAiming;
		/// <summary>
		/// True while a full actor LookAt turn runs; AimTarget freezes its blend target until
		/// LookAtComplete clears it.
		/// </summary>
		private bool _waitLookAt;
		/// <summary>
		/// Child of the owner with zero local offset, used to read the target's yaw relative to the
		/// owner's facing.
		/// </summary>
		private Transform _rotationTester;
		private Transform _ownerTransform;
		private Animator _ownerAnimator;
		/// <summary>
		/// AimTarget sets this horizontal blend value and reads it back by Time.time, with a 0.2
		/// lerp duration.
		/// </summary>
		private LerpData _horizontalLerp = new LerpData() { lerpDuration = 0.2f };
		private SoldierConfig _soldierConfig;
		/// <summary>
		/// Indexes both death clip lists; stays 0 until PoseChangedHandler finds a match.
		/// </summary>
		private int _poseIndex;
		private List<AnimationClip> _deathAnimationClips;
		private List<AnimationClip> _deadAnimationClips;

		/// <summary>
		/// Both clip lists must hold an entry at every index _poseIndex can reach, or the kill
		/// handler throws.
		/// </summary>
		public StrafingModule(SoldierConfig soldierConfig, List<AnimationClip> deathAnimationClips, List<AnimationClip> deadAnimationClips)
		{
			_soldierConfig = soldierConfig;
			_deathAnimationClips = deathAnimationClips;
			_deadAnimationClips = deadAnimationClips;
		}

		public bool isStrafing
		{
			get
			{
				return _isStrafing;
			}
		}

		/// <summary>
		/// Each WaitModule call records a missing type; CheckRequiredModules runs setup now if
		/// nothing is missing, otherwise ModuleAddedHandler runs it later.
		/// </summary>
		public override void Initialize(Fentanor.AI.Core.Msa.Environment environment)
		{
			WaitModule<LocomotionModule>(owner);
			WaitModule<TargetModule>(owner);
			WaitModule<NavigationModule>(owner);
			WaitModule<HealthModule>(owner);
			WaitModule<AnimationModule>(owner);

			CheckRequiredModules();
		}

		private void RequiredModulesReady()
		{
			_locomotionModule = owner.GetModule<LocomotionModule>();
			_targetModule = owner.GetModule<TargetModule>();
			_healthModule = owner.GetModule<HealthModule>();
			_animationModule = owner.GetModule<AnimationModule>();
			_ownerTransform = owner.actor.transform;
			_ownerAnimator = owner.actor.gameObject.GetComponent<Animator>();
			_healthModule.killed.Bind(HealthModuleKillHandler);
			_animationModule.poseChanged.Bind(PoseChangedHandler);

			// Created at runtime, so each instance gets its own dummy; the owner id suffix tells
			// them apart in the hierarchy.
			_rotationTester = new GameObject("rotation_dummy").transform;
			_rotationTester.SetParent(_ownerTransform);
			_rotationTester.localPosition = Vector3.zero;
			_rotationTester.localEulerAngles = Vector3.zero;
			_rotationTester.name += "_" + owner.id;

			SetSpeed(_soldierConfig.moveSpeed);
			_targetModule.targetAgentChanged.Bind(TargetAgentChangedHandler);
			_locomotionModule.paceChanged.Bind(PaceChangedHandler);

			// Called by hand so a target or pace that existed before binding still sets the
			// initial state.
			TargetAgentChangedHandler(_targetModule);
			PaceChangedHandler(_locomotionModule, _locomotionModule.currentPace);
		}

		/// <summary>
		/// Unbinds removal from the previous target first, so an old target's removal cannot clear
		/// the new one.
		/// </summary>
		private void TargetAgentChangedHandler(TargetModule targetModule)
		{
			if (_targetAgent != null && _targetAgent.removed.HasCallback(TargetAgentRemoved))
			{
				_targetAgent.removed.Unbind(TargetAgentRemoved);
			}

			_targetAgent = targetModule.targetAgent;

			if (_targetAgent != null)
			{
				// A destroyed Unity object compares equal to null, so a target whose actor is
				// already destroyed counts as no target.
				if (_targetAgent.actor.transform == null)
				{
					_targetAgent = null;
				}
				else
				{
					_targetAgent.removed.Bind(TargetAgentRemoved);
				}
			}

			UpdateStraf();
			UpdateAim();
		}

		private void TargetAgentRemoved(Agent agent)
		{
			_targetAgent = null;
			UpdateStraf();
			UpdateAim();
		}

		private void PaceChangedHandler(LocomotionModule locomotionModule, Pace pace)
		{
			_currentPaceId = pace != null ? pace.paceId : 0;
			UpdateStraf();
			UpdateAim();
		}

		public void SetWantStraf(bool wantStraf)
		{
			_wantStraf = wantStraf;
			UpdateStraf();
			UpdateAim();
		}

		/// <summary>
		/// Sprinting always drops the strafe wish; the speed is set after UpdateStraf so sprint or
		/// move speed wins over the moveSpeed that leaving strafing sets.
		/// </summary>
		public void SetWantSprint(bool wantSprint)
		{
			_wantStraf = false;
			UpdateStraf();
			UpdateAim();
			_ownerAnimator.SetBool(AnimatorHelper.BOOL_SPRINT, wantSprint);

			if (wantSprint)
			{
				SetSpeed(_soldierConfig.sprintSpeed);
			}
			else
			{
				SetSpeed(_soldierConfig.moveSpeed);
			}
		}

		/// <summary>
		/// Points locomotion at the target only while strafing is wanted, then enters strafing when
		/// moving with a target and the wish, and leaves it once any of the three drops.
		/// </summary>
		private void UpdateStraf()
		{
			if (_targetAgent != null && _wantStraf)
			{
				_locomotionModule.ToggleMoveLookingAt(_targetAgent.actor.transform);
			}
			else
			{
				_locomotionModule.ToggleMoveLookingAt(null);
			}

			if (!_isStrafing && _currentPaceId > 0 && _targetAgent != null && _wantStraf)
			{
				_isStrafing = true;
				_ownerAnimator.SetInteger(AnimatorHelper.INT_PACE, 1);
				_ownerAnimator.SetBool(AnimatorHelper.BOOL_POSE_STRAFING, true);
				SetSpeed(_soldierConfig.strafSpeed);
				owner.environment.updateEnded.Bind(MoveStrafing);
			}
			else if (_isStrafing)
			{
				if (_currentPaceId <= 0 || _targetAgent == null || !_wantStraf)
				{
					_isStrafing = false;
					_ownerAnimator.SetInteger(AnimatorHelper.INT_PACE, 0);
					_ownerAnimator.SetBool(AnimatorHelper.BOOL_POSE_STRAFING, false);
					SetSpeed(_soldierConfig.moveSpeed);
					owner.environment.updateEnded.Unbind(MoveStrafing);
				}
			}
		}

		/// <summary>
		/// Mirrors UpdateStraf with a zero pace id, so aiming and strafing never run together.
		/// </summary>
		private void UpdateAim()
		{
			if (!_isAiming && _currentPaceId == 0 && _targetAgent != null && _wantStraf)
			{
				_isAiming = true;
				owner.actor.completeLookAt.Bind(LookAtComplete);
				owner.environment.updateEnded.Bind(AimTarget);
			}
			else if (_isAiming)
			{
				if (_currentPaceId > 0 || _targetAgent == null || !_wantStraf)
				{
					_isAiming = false;
					_waitLookAt = false;
					owner.actor.completeLookAt.Unbind(LookAtComplete);
					owner.environment.updateEnded.Unbind(AimTarget);
				}
			}
		}

		/// <summary>
		/// Each update measures the target's yaw through the dummy: outside the front cone it
		/// starts a full LookAt turn, inside it maps the yaw onto the horizontal blend.
		/// </summary>
		private void AimTarget(Fentanor.AI.Core.Msa.Environment environment)
		{
			Vector3 origin = _ownerTransform.position;
			Vector3 destination = _targetAgent.actor.transform.position;
			// Flattening to the owner's height keeps only the yaw in the measured rotation.
			destination.y = origin.y;
			Quaternion destinationQuat = Quaternion.LookRotation(destination - origin);
			_rotationTester.rotation = destinationQuat;
			Vector3 localEulerAngles = _rotationTester.localEulerAngles;

			// A yaw from 45 to 315 puts the target outside the 90 degree cone in front, e.g. 90
			// starts a turn.
			if (localEulerAngles.y >= 45.0f && localEulerAngles.y <= 315.0f && !_waitLookAt)
			{
				_waitLookAt = true;
				_ownerAnimator.SetFloat(AnimatorHelper.FLOAT_BLEND_VERTICAL, 0);
				_ownerAnimator.SetFloat(AnimatorHelper.FLOAT_X_DIR, -1);
				_ownerAnimator.SetFloat(AnimatorHelper.FLOAT_Z_DIR, 0);
				_horizontalLerp.Set(0.0f, Time.time);
				_rotationTester.eulerAngles = Vector3.zero;
				owner.actor.LookAt(ref destination);
			}
			else if (!_waitLookAt)
			{
				// The cone wraps through zero, so the bounds are given as 315 and 45.
				float blendIK = GetBlendBetweenAngle(315.0f, 45.0f, localEulerAngles.y);
				_ownerAnimator.SetFloat(AnimatorHelper.FLOAT_BLEND_VERTICAL, 0);
				_horizontalLerp.Set(blendIK, Time.time);
				_rotationTester.rotation = destinationQuat;
			}

			// Written every update, even while waiting, so the lerp keeps easing toward the last
			// value set.
			_ownerAnimator.SetFloat(AnimatorHelper.FLOAT_BLEND_HORIZONTAL, _horizontalLerp.Get(Time.time));
		}

		/// <summary>
		/// Shifts a window that wraps past 360 so it starts at zero, then maps the angle to -1..1.
		/// For 315..45: angle 0 becomes 45 of 90, giving 0; 20 becomes 65, giving 0.444; 350
		/// becomes 395, wraps to 35, giving -0.222. Mathf.Lerp clamps t to 0..1.
		/// </summary>
		private float GetBlendBetweenAngle(float left, float right, float angle)
		{
			if (left > right)
			{
				float over = 360.0f - left;
				left = 0.0f;
				right += over;
				angle += over;

				if (angle > 360.0f)
				{
					angle -= 360.0f;
				}
			}

			return Mathf.Lerp(-1.0f, 1.0f, (angle - left) / (right - left));
		}

		private void LookAtComplete(Fentanor.AI.Core.Actor actor)
		{
			_waitLookAt = false;
		}

		/// <summary>
		/// Converts the actor's movement direction into local space, so its sideways x and forward
		/// z drive the strafe blend relative to where the soldier faces.
		/// </summary>
		private void MoveStrafing(Fentanor.AI.Core.Msa.Environment environment)
		{
			Vector3 direction = owner.actor.transform.InverseTransformDirection(owner.actor.direction);
			Vector3 forward = owner.actor.transform.InverseTransformDirection(owner.actor.transform.forward);
			Vector3 right = owner.actor.transform.InverseTransformDirection(owner.actor.transform.right);
			float directionForward = direction.z;
			float directionRight = direction.x;
			directionForward *= Mathf.Sign(forward.z);
			directionRight *= Mathf.Sign(right.x);
			_ownerAnimator.SetFloat(AnimatorHelper.FLOAT_X_DIR, directionRight);
			_ownerAnimator.SetFloat(AnimatorHelper.FLOAT_Z_DIR, directionForward);
		}

		public override void Update(Fentanor.AI.Core.Msa.Environment environment)
		{
		}

		public override void Pause()
		{
		}

		/// <summary>
		/// Checks HasCallback before each unbind so it works whether or not setup or strafing ever
		/// ran, then clears both mode flags.
		/// </summary>
		public override void Reset()
		{
			if (owner.environment.updateEnded.HasCallback(MoveStrafing))
			{
				owner.environment.updateEnded.Unbind(MoveStrafing);
			}

			if (owner.environment.updateEnded.HasCallback(AimTarget))
			{
				owner.environment.updateEnded.Unbind(AimTarget);
			}

			if (_targetModule != null && _targetModule.targetAgentChanged.HasCallback(TargetAgentChangedHandler))
			{
				_targetModule.targetAgentChanged.Unbind(TargetAgentChangedHandler);
			}

			if (_locomotionModule != null && _locomotionModule.paceChanged.HasCallback(PaceChangedHandler))
			{
				_locomotionModule.paceChanged.Unbind(PaceChangedHandler);
			}

			if (_healthModule != null && _healthModule.killed.HasCallback(HealthModuleKillHandler))
			{
				_healthModule.killed.Unbind(HealthModuleKillHandler);
			}

			if (_animationModule != null && _animationModule.poseChanged.HasCallback(PoseChangedHandler))
			{
				_animationModule.poseChanged.Unbind(PoseChangedHandler);
			}

			_isAiming = false;
			_isStrafing = false;
		}

		/// <summary>
		/// Finds the pose in the given animator's list whose name matches animator 0's current
		/// pose; if none matches, the old index stays.
		/// </summary>
		private void PoseChangedHandler(AnimationModule animationModule, int animatorIndex, string name)
		{
			int posesCount = animationModule.animationCollection.animatorWrappers[animatorIndex].poses.Count;

			for (int i = 0; i < posesCount; i++)
			{
				if (animationModule.animationCollection.animatorWrappers[animatorIndex].poses[i].name == animationModule.animationCollection.animatorWrappers[0].GetCurrentPoseName())
				{
					_poseIndex = i;
					return;
				}
			}
		}

		/// <summary>
		/// Stops movement, pairs the Soldier_Death and Soldier_Dead states with clips picked by
		/// _poseIndex, then swaps those clips into each listed animator's override controller.
		/// </summary>
		private void HealthModuleKillHandler(HealthModule healthModule)
		{
			SetSpeed(0.0f);

			SmartObjectComponent.AnimationOverwritter animationOverwritter = new SmartObjectComponent.AnimationOverwritter();
			SmartObjectComponent.AnimatorOverwritter animatorOverwritter = new SmartObjectComponent.AnimatorOverwritter();

			animatorOverwritter.animationName.Add("Soldier_Death");
			animatorOverwritter.animationClip.Add(_deathAnimationClips[_poseIndex]);
			animatorOverwritter.animationName.Add("Soldier_Dead");
			animatorOverwritter.animationClip.Add(_deadAnimationClips[_poseIndex]);

			animationOverwritter.animatorOverwritter.Add(animatorOverwritter);

			for (int index = 0; index < animationOverwritter.animatorOverwritter.Count; index++)
			{
				SmartObjectComponent.AnimatorOverwritter animatorOverwritterToOverwrite = animationOverwritter.animatorOverwritter[index];
				AnimatorWrapper animatorWrapper = _animationModule.animationCollection.animatorWrappers[animatorOverwritterToOverwrite.animatorId];
				Animator animator = animatorWrapper.animator;
				AnimatorOverrideController overrideController = animator.runtimeAnimatorController as AnimatorOverrideController;

				// Reads the overwriter's private original clip list by reflection and clears it,
				// so it holds only the clips replaced here.
				var field = animatorOverwritterToOverwrite.GetType().GetField("_originalClip", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
				List<AnimationClip> _originalClip = null;
				_originalClip = (List<AnimationClip>)field.GetValue(animatorOverwritterToOverwrite);
				_originalClip.Clear();

				// A plain controller is wrapped in a new override controller so its states can be
				// remapped.
				if (overrideController == null)
				{
					overrideController = new AnimatorOverrideController();
					overrideController.runtimeAnimatorController = animator.runtimeAnimatorController;
				}

				int size = animatorOverwritterToOverwrite.animationName.Count;

				for (int j = 0; j < size; j++)
				{
					_originalClip.Add(overrideController[animatorOverwritterToOverwrite.animationName[j]]);
					overrideController[animatorOverwritterToOverwrite.animationName[j]] = animatorOverwritterToOverwrite.animationClip[j];
				}

				// Reassigning the controller applies the overrides to the animator.
				animator.runtimeAnimatorController = overrideController;
			}
		}

		public override void Resume()
		{
		}

		public override System.Type Type()
		{
			return typeof(StrafingModule);
		}

		/// <summary>
		/// Sets target and maximum speed to the same value.
		/// </summary>
		private void SetSpeed(float speed)
		{
			_locomotionModule.engine.targetSpeed = speed;
			_locomotionModule.engine.maxSpeed = speed;
		}

		/// <summary>
		/// Module types still missing; ModuleAddedHandler removes each when it appears.
		/// </summary>
		private List<System.Type> _waitingModules = new List<System.Type>();

		private void WaitModule<T>(Agent agent) where T : AbstractModule
		{
			T module = agent.GetModule<T>();
			if (module == null)
			{
				_waitingModules.Add(typeof(T));
				// One handler serves all waiting types, so it is bound only once.
				if (!agent.moduleAdded.HasCallback(ModuleAddedHandler))
				{
					agent.moduleAdded.Bind(ModuleAddedHandler);
				}
			}
		}

		/// <summary>
		/// Matches on the exact runtime type, so a subclass of a waited type does not count.
		/// </summary>
		private void ModuleAddedHandler(Agent agent, AbstractModule module)
		{
			int index = _waitingModules.IndexOf(module.GetType());

			if (index >= 0)
			{
				_waitingModules.RemoveAt(index);
				CheckRequiredModules();
			}
		}

		/// <summary>
		/// Unbinds the add handler before setup; the waiting list only empties once, so setup runs
		/// once.
		/// </summary>
		private void CheckRequiredModules()
		{
			if (_waitingModules.Count == 0)
			{
				if (owner.moduleAdded.HasCallback(ModuleAddedHandler)) owner.moduleAdded.Unbind(ModuleAddedHandler);
				RequiredModulesReady();
			}
		}
	}
}
