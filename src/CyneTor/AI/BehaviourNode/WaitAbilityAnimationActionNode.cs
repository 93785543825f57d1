/*
 * Waits until the ability animation state chosen by an enum symbol in parameter 0 has finished on
 * the agent. For the two End states, it waits for the normalized time in parameter 1 when that
 * parameter exists, and otherwise for the state to exit. For every other state, it waits for the
 * normalized time in parameter 1, or for 1 when parameter 1 is absent. Each callback unbinds
 * itself and sets a per-agent flag that Complete returns. Interrupt removes whichever callback is
 * still bound. A callback already bound for the same state and handler makes Start fail instead of
 * binding twice.
 */
using CyneTor.Asserts;
using CyneTor.Enum;
using CyneTor.SymbolEnum;
using System.Collections.Generic;
using UnityEngine;

namespace CyneTor.AI.BehaviourNode
{
    public class WaitAbilityAnimationActionNode : AbstractGenericActionNode<Fentanor.AI.Core.Msa.Module.AnimationModule>
    {
        /// <summary>
        /// Maps each enum value to the full state name used for the bindings. A value missing from
        /// this table makes Start throw at the lookup.
        /// </summary>
        private static readonly Dictionary<WaitAbilityAnimationEnum, string> ENUM_TO_ABILITY_STATE_NAMES = new Dictionary<WaitAbilityAnimationEnum, string>()
        {
            { WaitAbilityAnimationEnum.ACTIVE_END, "Override_Abilities.Unit_Ability_Active_End"},
            { WaitAbilityAnimationEnum.ACTIVE_START, "Override_Abilities.Unit_Ability_Active_Start"},
            { WaitAbilityAnimationEnum.PASSIVE_END, "Override_Abilities.Unit_Ability_Passive_End"},
            { WaitAbilityAnimationEnum.PASSIVE_START, "Override_Abilities.Unit_Ability_Passive_Start"},
            { WaitAbilityAnimationEnum.ACTIVE_0, "Override_Abilities.Unit_Ability_Active_0"},
            { WaitAbilityAnimationEnum.ACTIVE_1, "Override_Abilities.Unit_Ability_Active_1"},
            { WaitAbilityAnimationEnum.PASSIVE_0, "Override_Abilities.Unit_Ability_Passive_0"},
            { WaitAbilityAnimationEnum.PASSIVE_1, "Override_Abilities.Unit_Ability_Passive_1"}
        };

        /// <summary>
        /// Per-agent completion flag, reset to false in each Start and set true by either handler.
        /// </summary>
        protected Dictionary<uint, bool> _agentIdToAnimationEnded = new Dictionary<uint, bool>();
        /// <summary>
        /// Per-agent state name, stored so the handlers and Interrupt unbind with the same name
        /// that was bound.
        /// </summary>
        protected Dictionary<uint, string> _agentIdToAnimationName = new Dictionary<uint, string>();

        public override Fentanor.AI.Core.Msa.Module.AbstractBehaviourNode Clone()
        {
            return new WaitAbilityAnimationActionNode();
        }

        public override void Start()
        {
            InterruptActivated = true;
            BindTreeInteruption(currentAgent);

            Fentanor.AI.Core.Msa.Module.AnimationModule animationModule = null;
            GetModuleFromAgent(currentAgent, out animationModule);

            _agentIdToAnimationEnded[currentAgent.id] = false;
            // The 'as' cast yields null when the symbol is not a WaitAbilityAnimationSymbolEnum,
            // and reading CurrentEnum then throws a NullReferenceException.
            WaitAbilityAnimationEnum stateEnum = (AccessData<Fentanor.AI.Core.Msa.Module.Tag.AbstractEnumSymbol>
                (GetParametersSymbol(0)) as WaitAbilityAnimationSymbolEnum).CurrentEnum;
            // The name is stored before any Fail path, so Interrupt can still look it up after a
            // failed Start.
            _agentIdToAnimationName[currentAgent.id] = ENUM_TO_ABILITY_STATE_NAMES[stateEnum];

            // End states are the only ones that can wait on state exit instead of a normalized
            // time.
            if (stateEnum == WaitAbilityAnimationEnum.ACTIVE_END || stateEnum == WaitAbilityAnimationEnum.PASSIVE_END)
            {
                if (ParametersExist(1))
                {
                    //AnimationClip has ended with normalizedTime
                    float animationNormalizedEndTime = AccessData<float>(GetParametersSymbol(1));

                    // Values within Mathf.Approximately's tolerance of 1, such as 1.0 or
                    // 0.9999999, are rejected with an error and Fail. A value such as 0.95 is
                    // bound.
                    if(Mathf.Approximately(animationNormalizedEndTime, 1.0f))
                    {
                        Debug.LogError("Normalized Time cannot be equals to 1 on End Ability animation.");
                        Fail();
                        return;
                    }

                    // The same handler on the same state would already be bound by another run on
                    // this agent. Failing here avoids a second registration.
                    if (animationModule.HasAnimationClipEnded(_agentIdToAnimationName[currentAgent.id], AnimationEndedByNormalizedTime))
                    {
                        Debug.LogWarning("Callback AnimationClipEnded already bind for agent " + currentAgent.GetName() + ". " + currentAgent.LogRunningBTNames());
                        Fail();
                        return;
                    }

                    animationModule.BindAnimationClipEnded(_agentIdToAnimationName[currentAgent.id], animationNormalizedEndTime, AnimationEndedByNormalizedTime);
                }
                else
                {
                    // With no parameter 1, completion waits for the state exit callback rather
                    // than a clip time.
                    if (animationModule.HasAnimationStateEnded(_agentIdToAnimationName[currentAgent.id], AnimationEndedHandlerByStateExit))
                    {
                        Debug.LogWarning("Callback AnimationStateEnded already bind for agent " + currentAgent.GetName() + ". " + currentAgent.LogRunningBTNames());
                        Fail();
                        return;
                    }

                    animationModule.BindAnimationStateEnded(_agentIdToAnimationName[currentAgent.id], AnimationEndedHandlerByStateExit);
                }
            }
            else
            {
                // The default of 1 waits for the full clip. For these states, parameter 1 is not
                // checked against 1.
                float animationNormalizedEndTime = 1f;
                if (ParametersExist(1))
                {
                    //AnimationClip has ended with normalizedTime
                    animationNormalizedEndTime = AccessData<float>(GetParametersSymbol(1));
                }

                if (animationModule.HasAnimationClipEnded(_agentIdToAnimationName[currentAgent.id], AnimationEndedByNormalizedTime))
                {
                    Debug.LogWarning("Callback AnimationClipEnded already bind for agent " + currentAgent.GetName() + ". " + currentAgent.LogRunningBTNames());
                    Fail();
                    return;
                }

                animationModule.BindAnimationClipEnded(_agentIdToAnimationName[currentAgent.id], animationNormalizedEndTime, AnimationEndedByNormalizedTime);
            }


        }

        /// <summary>
        /// The handler is shared across agents, so it finds the agent's stored state name through
        /// animationModule.owner.id before unbinding.
        /// </summary>
        private void AnimationEndedByNormalizedTime(Fentanor.AI.Core.Msa.Module.AnimationModule animationModule, int hash, string animName)
        {
            animationModule.UnbindAnimationClipEnded(_agentIdToAnimationName[animationModule.owner.id], AnimationEndedByNormalizedTime);
            _agentIdToAnimationEnded[animationModule.owner.id] = true;
        }

        private void AnimationEndedHandlerByStateExit(Fentanor.AI.Core.Msa.Module.AnimationModule animationModule, int hash, string animName)
        {
            animationModule.UnbindAnimationStateEnded(_agentIdToAnimationName[animationModule.owner.id], AnimationEndedHandlerByStateExit);
            _agentIdToAnimationEnded[animationModule.owner.id] = true;
        }

        /// <summary>
        /// Only this node's bindings are removed; the completion flag is left as it was. Both kinds
        /// are checked because Start binds only one of them, depending on the state and parameter
        /// 1.
        /// </summary>
        public override void Interrupt()
        {
            Fentanor.AI.Core.Msa.Module.AnimationModule animationModule = null;
            GetModuleFromAgent(currentAgent, out animationModule);

            if (animationModule.HasAnimationClipEnded(_agentIdToAnimationName[currentAgent.id], AnimationEndedByNormalizedTime))
            {
                animationModule.UnbindAnimationClipEnded(_agentIdToAnimationName[currentAgent.id], AnimationEndedByNormalizedTime);
            }

            if (animationModule.HasAnimationStateEnded(_agentIdToAnimationName[currentAgent.id], AnimationEndedHandlerByStateExit))
            {
                animationModule.UnbindAnimationStateEnded(_agentIdToAnimationName[currentAgent.id], AnimationEndedHandlerByStateExit);
            }

        }

        public override void Step()
        {
        }

        /// <summary>
        /// Throws KeyNotFoundException if Start never ran for this agent.
        /// </summary>
        public override bool Complete()
        {
            return _agentIdToAnimationEnded[currentAgent.id];
        }
    }
}
