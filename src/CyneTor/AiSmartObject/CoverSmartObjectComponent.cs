/*
 * Turns a smart object into a cover spot that one agent can occupy at a time. Activate stores the
 * cover on the agent's blackboard, overrides two sprint-end animations, and switches the agent to
 * the crouch pose. It also adds a flat-value buff under this component's own buff id, subscribes
 * to the agent's death, and records the agent as occupant. Deactivate undoes each of these steps
 * and clears the occupant. When the agent stored under the cover's hidden-agent data key dies, the
 * death handler clears that entry and deactivates the cover for that agent.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.SmartObjectComponent;
using CyneTor.AiModule;
using CyneTor.Helper;
using CyneTor.AI.PostInitController;
using CyneTor.Type;

namespace CyneTor.AiSmartObject
{
    public class CoverSmartObjectComponent : AbstractSmartObjectComponent
    {
		/// <summary>
		/// COVER names the blackboard entry; CROUCH and STAND are the pose names passed to
		/// SwitchPose.
		/// </summary>
		public static readonly string DESTROY 		= "Destroy";
        public static readonly string COVER 		= "Cover";
        public static readonly string CROUCH 		= "Crouch";
        public static readonly string STAND 		= "Stand";

        public static readonly string POSE_COVER 	= "Pose_Cover";

		private Dictionary<uint, AnimationModule> _agentIdToAnimationModule 	= new Dictionary<uint, AnimationModule>();
		private Dictionary<uint, StatModule> _agentIdToStatModule 			= new Dictionary<uint, StatModule>();
		private Dictionary<uint, BlackboardModule> _agentIdToBlackboardModule = new Dictionary<uint, BlackboardModule>();
		private Dictionary<uint, HealthModule> _agentIdToHealthModule			= new Dictionary<uint, HealthModule>();

        private SmartObject _cover;
        private float _coverFlatValue;
        /// <summary>
        /// Given a fresh id in the constructor, so RemoveBuff on deactivation removes only this
        /// cover's buff.
        /// </summary>
        private int _coverBuffId 			= -1;
        private int _coverIndex;
        /// <summary>
        /// The occupant; null means the spot is free.
        /// </summary>
        private Agent _currentAgent;

        private MorphoWeaponKeyToAnimationClip _sprintEndClips;
        private MorphoWeaponKeyToAnimationClip _sprintEndBackClips;

		public int coverIndex
		{
			get { return _coverIndex; }
		}

		public SmartObject cover
		{
			get { return _cover; }
		}

		public Agent currentAgent
		{
			get { return _currentAgent; }
		}

        public CoverSmartObjectComponent(SmartObject cover, float coverFlatValue, int coverIndex,
            MorphoWeaponKeyToAnimationClip leftClips, MorphoWeaponKeyToAnimationClip rightClips, MorphoWeaponKeyToAnimationClip shootClips,
            MorphoWeaponKeyToAnimationClip sprintEndClips, MorphoWeaponKeyToAnimationClip sprintEndBackClips,
            Transform leftAnchor, Transform rightAnchor , float delta, bool lockCenter)
        {
			_cover				= cover;
			_coverFlatValue		= coverFlatValue;
			_coverBuffId		= Buff.GetNextId();
            _sprintEndClips 			= sprintEndClips;
            _sprintEndBackClips 		= sprintEndBackClips;

            _coverIndex = coverIndex;
            GameObject go = cover.actor.gameObject;
            // The GameObject name gains the cover id and index, and ToString later turns that name
            // into an identifier.
            go.name = go.name+"_"+cover.id+"_"+coverIndex;
        }

		public void RegisterAgent(Agent agent)
		{
			// The occupant is set even when agent is null, but only a non-null agent gets the
			// animation overrides.
			_currentAgent = agent;
            if (agent != null)
            {
                UseAnimations(agent);
            }
        }

		public void EraseAgent()
		{
			_currentAgent = null;
		}

		public bool IsFree()
		{
            return _currentAgent == null;
		}

		/// <summary>
		/// Returns false when the spot is free or is held by the given agent itself.
		/// </summary>
		public bool IsOccupiedByAnotherAgent(Agent agent)
		{
            return _currentAgent != null && agent != _currentAgent;
		}

		public Vector3 position
		{
			get { return _cover.position; }
		}

        private void AgentKilledHandler(HealthModule healthModule)
        {
            // Compares against the agent stored in the cover's data, not against _currentAgent.
            // That entry is cleared before Deactivate is called on the cover.
            if (healthModule.owner == _cover.data.Get<Agent>(CoverHelper.DATA_KEY_HIDDEN_AGENT, null))
            {
                _cover.data.Set<Agent>(CoverHelper.DATA_KEY_HIDDEN_AGENT, null);
                _cover.Deactivate(healthModule.owner);
            }
		}

        public override bool Initialize(Agent agent)
		{
			return true;
		}

        public void UseAnimations(Agent agent)
        {
            // Picks the two sprint-end clips for the soldier's morphology and weapon family, then
            // installs them on the agent's animator through an override controller.
            var animationModule = GetModuleFromAgent<AnimationModule>(agent, _agentIdToAnimationModule);
            var blackboardModule = GetModuleFromAgent<BlackboardModule>(agent, _agentIdToBlackboardModule);

            SoldierConfig soldier = blackboardModule.data.Get<SoldierConfig>(BlackboardHelper.SOLDIER);
            AnimationOverwritter overwritter = new AnimationOverwritter();
            AnimationClip destroyClip = _sprintEndClips.GetAnimation(soldier.morphology, soldier.weaponFamily);
            AnimationClip destroyBackClip = _sprintEndBackClips.GetAnimation(soldier.morphology, soldier.weaponFamily);
            AnimatorOverwritter animatorOverwritter = new AnimatorOverwritter();
            animatorOverwritter.animationName.Add("Cover_Sprint_End");
            animatorOverwritter.animationClip.Add(destroyClip);
            animatorOverwritter.animationName.Add("Cover_Sprint_EndBack");
            animatorOverwritter.animationClip.Add(destroyBackClip);
            overwritter.animatorOverwritter.Add(animatorOverwritter);

            for(int index = 0, count = overwritter.animatorOverwritter.Count; index < count; ++index)
            {
                AnimatorOverwritter currentOverwritter = overwritter.animatorOverwritter[index];

                // animatorId is not set in this method, so it keeps the value the new
                // AnimatorOverwritter starts with. An out-of-range id is logged and skipped.
                if (currentOverwritter.animatorId < 0 || currentOverwritter.animatorId >= animationModule.animationCollection.animatorWrappers.Count)
                {
                    UnityEngine.Debug.LogError("Overwritter has a bad animatorId.");
                    continue;
                }

                AnimatorWrapper animatorWrapper = animationModule.animationCollection.animatorWrappers[currentOverwritter.animatorId];
                Animator animator = animatorWrapper.animator;
                AnimatorOverrideController fromAnimatorOverrideController = animator.runtimeAnimatorController as AnimatorOverrideController;

                // The private _originalClip list is reached through reflection, cleared, and
                // refilled with the clips being replaced.
                FieldInfo originalClipField = currentOverwritter.GetType().GetField("_originalClip", BindingFlags.NonPublic | BindingFlags.Instance);
                List<AnimationClip> currentOriginalClip = null;
                currentOriginalClip = (List<AnimationClip>)originalClipField.GetValue(currentOverwritter);
                currentOriginalClip.Clear();

                // A plain controller is wrapped in a new AnimatorOverrideController, while an
                // existing override is reused. On a repeat call, the recorded originals are
                // therefore the clips set by the previous call.
                if (fromAnimatorOverrideController == null)
                {
                    fromAnimatorOverrideController = new AnimatorOverrideController();
                    fromAnimatorOverrideController.runtimeAnimatorController = animator.runtimeAnimatorController;
                }

                // c runs from 0 up to the name count and pairs animationName[c] with
                // animationClip[c], so the two lists must line up. The names index the controller
                // by original clip name.
                for (int i = currentOverwritter.animationName.Count, c = 0; c < i; ++c)
                {
                    currentOriginalClip.Add(fromAnimatorOverrideController[currentOverwritter.animationName[c]]);
                    fromAnimatorOverrideController[currentOverwritter.animationName[c]] = currentOverwritter.animationClip[c];
                }

                animator.runtimeAnimatorController = fromAnimatorOverrideController;
            }
        }

        public override void Activate(Agent agent)
		{
            var blackboardModule = GetModuleFromAgent<BlackboardModule>(agent, _agentIdToBlackboardModule);
            blackboardModule.data.Set<SmartObject>(COVER, _cover);

            UseAnimations(agent);

            var animationModule = GetModuleFromAgent<AnimationModule>(agent, _agentIdToAnimationModule);
            animationModule.SwitchPose(CROUCH);

            var statModule = GetModuleFromAgent<StatModule>(agent, _agentIdToStatModule);
            // Adds the buff keyed by _coverBuffId with _coverFlatValue as its flat amount.
            // coverBuffActivated tracks whether that buff is applied.
            statModule.AddBuff(_coverBuffId, 44, _coverFlatValue, 0, 0, false, false);
            statModule.coverBuffActivated = true;

            var healthModule = GetModuleFromAgent<HealthModule>(agent, _agentIdToHealthModule);
            // The HasCallback check stops repeated activations from binding the death handler
            // twice.
            if (healthModule.killed.HasCallback(AgentKilledHandler) == false)
            {
                healthModule.killed.Bind(AgentKilledHandler);
            }

			// Registering last also applies the animation overrides again.
			RegisterAgent(agent);
        }

        private void WeaponStartReloadHandler(WeaponModule weaponModule)
        {
        }

		private void TargetChangedHandler(TargetModule targetModule)
		{
		}

        public override void Deactivate(Agent agent)
		{
            var animationModule = GetModuleFromAgent<AnimationModule>(agent, _agentIdToAnimationModule);
            // Undoes Activate: back to the STAND pose, buff removed, blackboard cover cleared,
            // death handler unbound.
            animationModule.SwitchPose(STAND);

            var statModule = GetModuleFromAgent<StatModule>(agent, _agentIdToStatModule);
            statModule.RemoveBuff(_coverBuffId);

            statModule.coverBuffActivated = false;

            var blackboardModule = GetModuleFromAgent<BlackboardModule>(agent, _agentIdToBlackboardModule);
            blackboardModule.data.Set<SmartObject>(COVER, null);

            var healthModule = GetModuleFromAgent<HealthModule>(agent, _agentIdToHealthModule);
            if (healthModule.killed.HasCallback(AgentKilledHandler))
            {
                healthModule.killed.Unbind(AgentKilledHandler);
            }            

            RegisterAgent(null);
		}

		private void WeaponReloadedHandler(WeaponModule weaponModule)
		{
		}

        private T GetModuleFromAgent<T>(Agent target, Dictionary<uint, T> dictionary) where T : AbstractModule
        {
            if (dictionary.ContainsKey(target.id) == false)
            {
                // A null result from GetModule is cached as well and returned on later calls.
                dictionary[target.id] = target.GetModule<T>();
            }
            return dictionary[target.id];
        }

        private void TranslateAgentOnCover(Agent agent)
        {
		}

        private void RemovePlacementAfterReloaded(WeaponModule weaponModule)
        {
        }

		private void TranslateAnimationEnded(AnimationModule animationModule, int a, string __)
        {
        }

        private void CoverMobeBackEnded(AnimationModule animationModule, int a, string __)
        {

        }

		public override string ToString()
		{
			// For a name such as "Cover (1)_7_2", spaces are removed, "(" becomes "_" and ")" is
			// dropped, giving "Cover_1_7_2".
			return this.cover.actor.gameObject.name.Replace(" ", string.Empty).Replace("(", "_").Replace(")", string.Empty);
		}

    }
}
