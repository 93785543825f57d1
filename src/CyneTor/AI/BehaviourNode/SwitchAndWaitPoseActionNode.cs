/*
 * Switches the agent to crouch when parameter 0 exists and is true, otherwise to stand. The node
 * completes once the matching stance clip reaches normalized time 0.2. Two per-agent flags track
 * progress: one is set when poseChanged fires, the other when the clip reaches its end time.
 * Complete reads only the second flag. On interrupt or termination, Clean switches to the opposite
 * pose if the switch had happened, then unbinds any callback still attached. Complete and Clean
 * index the flags directly, so Start must have run for that agent first.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;

namespace CyneTor.AI.BehaviourNode
{
    public class SwitchAndWaitPoseActionNode : AbstractGenericActionNode<AnimationModule>
    {
        /// <summary>
        /// Clip names passed to BindAnimationClipEnded; each must match the clip played for the
        /// pose chosen below.
        /// </summary>
        private readonly string STAND_CLIP = "Main Layer Stances.Unit_Stand";
        private readonly string CROUCH_CLIP = "Main Layer Stances.Unit_Crouch";

        private readonly string CROUCH = "Crouch";
        private readonly string STAND = "Stand";

        /// <summary>
        /// Normalized time 0.2 means the end callback fires a fifth of the way through the stance
        /// clip, not at its end.
        /// </summary>
        private readonly float CROUCH_ANIMATION_NORMALIZED_END_TIME = 0.2f;
        private readonly float STAND_ANIMATION_NORMALIZED_END_TIME = 0.2f;

        /// <summary>
        /// Keyed by agent id because one node instance serves several agents. The callbacks recover
        /// the id from animationModule.owner.
        /// </summary>
        private Dictionary<uint, bool> _agentIdToAnimationEnded = new Dictionary<uint, bool>();
        private Dictionary<uint, bool> _agentIdToPoseSwitched = new Dictionary<uint, bool>();

        public override AbstractBehaviourNode Clone()
        {
            return new SwitchAndWaitPoseActionNode();
        }

        public override void Start()
        {
            BindTreeInteruption(currentAgent);
            BindTreeTerminate(currentAgent);

            AnimationModule animationModule = null;
            GetModuleFromAgent(currentAgent, out animationModule);

            // Both flags are reset on every Start, so a rerun for the same agent does not inherit
            // a true value from its last run.
            _agentIdToAnimationEnded[currentAgent.id] = false;
            _agentIdToPoseSwitched[currentAgent.id] = false;

            // Binding precedes SwitchPose, so the handler is already registered whenever the
            // switch raises poseChanged.
            animationModule.poseChanged.Bind(PoseChangedHandler);

            // A missing parameter falls through to stand, as does a present false value.
            if (HasData<bool>(GetParametersSymbol(0)) && AccessData<bool>(GetParametersSymbol(0)))
            {
                animationModule.SwitchPose(CROUCH);
                animationModule.BindAnimationClipEnded(CROUCH_CLIP, CROUCH_ANIMATION_NORMALIZED_END_TIME, AnimationEndedByNormalizedTime);
            }
            else
            {
                animationModule.SwitchPose(STAND);
                animationModule.BindAnimationClipEnded(STAND_CLIP, STAND_ANIMATION_NORMALIZED_END_TIME, AnimationEndedByNormalizedTime);
            }
        }

        /// <summary>
        /// Unbinds itself on the first call, so it records at most one pose change per Start.
        /// </summary>
        private void PoseChangedHandler(AnimationModule animationModule, int hash, string animName)
        {
            animationModule.poseChanged.Unbind(PoseChangedHandler);

            _agentIdToPoseSwitched[animationModule.owner.id] = true;
        }

        /// <summary>
        /// Only one of the two clips was bound in Start. Both are checked so this handler needs no
        /// record of which pose was requested.
        /// </summary>
        private void AnimationEndedByNormalizedTime(AnimationModule animationModule, int hash, string animName)
        {
            //Clean callback on unwanted clip
            if (animationModule.HasAnimationClipEnded(STAND_CLIP, AnimationEndedByNormalizedTime))
            {
                animationModule.UnbindAnimationClipEnded(STAND_CLIP, AnimationEndedByNormalizedTime);
            }
            if (animationModule.HasAnimationClipEnded(CROUCH_CLIP, AnimationEndedByNormalizedTime))
            {
                animationModule.UnbindAnimationClipEnded(CROUCH_CLIP, AnimationEndedByNormalizedTime);
            }

            _agentIdToAnimationEnded[animationModule.owner.id] = true;
        }

        public override void Step()
        {
        }

        /// <summary>
        /// Throws KeyNotFoundException for an agent whose Start has not run, since the flag is only
        /// created there.
        /// </summary>
        public override bool Complete()
        {
            return _agentIdToAnimationEnded[currentAgent.id];
        }

        public override void Interrupt()
        {
            Clean();
        }

        public override void Terminate()
        {
            Clean();
        }

        /// <summary>
        /// Reverts the pose only if the switch was observed. For example, a crouch request that
        /// changed pose is undone with stand, while one interrupted before poseChanged fired leaves
        /// the pose alone.
        /// </summary>
        private void Clean()
        {
            AnimationModule animationModule = null;
            GetModuleFromAgent(currentAgent, out animationModule);

            if (animationModule != null)
            {
                if (_agentIdToPoseSwitched[currentAgent.id])
                {
                    if (HasData<bool>(GetParametersSymbol(0)) && AccessData<bool>(GetParametersSymbol(0)))
                    {
                        animationModule.SwitchPose(STAND);
                    }
                    else
                    {
                        animationModule.SwitchPose(CROUCH);
                    }
                }

                // Each unbind is guarded by a Has check, because either callback may already have
                // removed itself.
                if (animationModule.poseChanged.HasCallback(PoseChangedHandler))
                {
                    animationModule.poseChanged.Unbind(PoseChangedHandler);
                }

                if (animationModule.HasAnimationClipEnded(STAND_CLIP, AnimationEndedByNormalizedTime))
                {
                    animationModule.UnbindAnimationClipEnded(STAND_CLIP, AnimationEndedByNormalizedTime);
                }
                if (animationModule.HasAnimationClipEnded(CROUCH_CLIP, AnimationEndedByNormalizedTime))
                {
                    animationModule.UnbindAnimationClipEnded(CROUCH_CLIP, AnimationEndedByNormalizedTime);
                }
            }
        }
    }
}
