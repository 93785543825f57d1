/*
 * Plays a circular area effect of the type in parameter 0 on the agent in parameter 1, or on each
 * agent of the AgentSet there. The current agent is the source, and the radius from parameter 2 is
 * the only extra argument. Parameter 3 is an optional lifetime. The work happens in Start; Step
 * does nothing and Complete returns true, and the node neither binds interruption nor stops the
 * effect.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.AI.BehaviourNode;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.SymbolEnum;
using UnityEngine;

namespace CyneTor.AiScripts.BehaviourNode
{
    /// <summary>
    /// Performs an in game Fx play represented as a zone.
    /// </summary>
    public class PlayCircleAreaFxActionNode : AbstractGenericActionNode<AbilityFxModule>
    {
        public PlayCircleAreaFxActionNode()
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new PlayCircleAreaFxActionNode();
        }

        public override void Start()
        {
            // Single target
            if (HasData<Agent>(GetParametersSymbol(1)))
            {
                FxEnum fxType;
                float radius;
                float lifetime;
                GetParameters(out fxType, out radius, out lifetime);
                PlayCircleAreaFx(AccessData<Agent>(GetParametersSymbol(1)), ref fxType, ref radius, ref lifetime);
            }
            // Several targets
            else
            {
                AgentSet targetAgentSet = AccessData<AgentSet>(GetParametersSymbol(1));
                int countAgent = targetAgentSet.Count;

                // Parameters are read only when the set has members, so an empty set reads nothing
                // and plays nothing.
                if (countAgent > 0)
                {
                    FxEnum fxType;
                    float radius;
                    float lifetime;
                    GetParameters(out fxType, out radius, out lifetime);

                    for (int i = 0; i < countAgent; ++i)
                    {
                        Agent targetedAgent = targetAgentSet[i];
                        PlayCircleAreaFx(targetedAgent, ref fxType, ref radius, ref lifetime);
                    }
                }
            }
        }

        private void GetParameters(out FxEnum fxType, out float radius, out float lifetime)
        {
            fxType = (AccessData<AbstractEnumSymbol>(GetParametersSymbol(0)) as FxSymbolEnum).CurrentEnum;
            radius = AccessData<float>(GetParametersSymbol(2));
            // The lifetime falls back to -1 when parameter 3 is absent or does not hold a float.
            lifetime = (ParametersExist(3) && HasData<float>(GetParametersSymbol(3)))
                ? AccessData<float>(GetParametersSymbol(3))
                : -1.0f;
        }

        /// <summary>
        /// The ref parameters only forward the shared values; this method does not change them.
        /// </summary>
        private void PlayCircleAreaFx(Agent targetedAgent, ref FxEnum fxType, ref float radius, ref float lifetime)
        {
            // Relay to target agent.
            AbilityFxModule fxModule;
            // Each target's own AbilityFxModule plays the effect.
            GetModuleFromAgent(targetedAgent, out fxModule);

            fxModule.PlayInGameFxBehaviour(
                fxType,
                _currentAgent,
                lifetime,
                new object[]
                {
                    radius
                }
            );
        }

        public override void Step()
        {
        }

        // Always complete / true for Play behaviours
        public override bool Complete()
        {
            return true;
        }
    }
}
