/*
 * Plays an effect of the type in parameter 0 on an agent, on each agent of a set, or at a
 * position, depending on what parameter 1 holds. Parameter 2 optionally gives the lifetime. The
 * node binds neither interruption nor termination, and its Interrupt and Terminate are empty, so
 * it never stops an effect itself.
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
    /// Performs an in game explosion Fx play.
    /// </summary>
    public class PlayExplosionFxActionNode : AbstractGenericActionNode<AbilityFxModule>
    {
        public PlayExplosionFxActionNode()
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new PlayExplosionFxActionNode();
        }

        public override void Start()
        {
            FxEnum fxType = (AccessData<AbstractEnumSymbol>(GetParametersSymbol(0)) as FxSymbolEnum).CurrentEnum;
            // -1 is passed when parameter 2 is absent or does not hold a float.
            float lifeTime = (ParametersExist(2) && HasData<float>(GetParametersSymbol(2)))
                ? AccessData<float>(GetParametersSymbol(2))
                : -1.0f;

            // Simplely allow one Fx parameter or a list. (Not channel enabled)
            if (HasData<Agent>(GetParametersSymbol(1)))
            {
                PlayFx(AccessData<Agent>(GetParametersSymbol(1)), ref fxType, ref lifeTime);
            }
            else if (HasData<AgentSet>(GetParametersSymbol(1)))
            {
                AgentSet targetAgentSet = AccessData<AgentSet>(GetParametersSymbol(1));
                int countAgent = targetAgentSet.Count;
                // An empty set plays nothing.
                if (countAgent > 0)
                {
                    for (int i = 0; i < countAgent; ++i)
                    {
                        Agent targetedAgent = targetAgentSet[i];
                        PlayFx(targetedAgent, ref fxType, ref lifeTime);
                    }
                }
            }
            else
            {
                // For a position target, the effect goes through the current agent's own module,
                // with the position as the only extra argument.
                AbilityFxModule fxModule;
                GetModuleFromAgent(_currentAgent, out fxModule);

                fxModule.PlayInGameFxBehaviour(
                    fxType,
                    _currentAgent,
                    lifeTime,
                    new object[]
                    {
                        AccessData<Vector3>(GetParametersSymbol(1))
                    }
                );
            }
        }

        /// <summary>
        /// On an agent target, the effect is played on that agent's module with no extra arguments.
        /// </summary>
        private void PlayFx(Agent targetedAgent, ref FxEnum fxType, ref float lifetime)
        {
            // Relay to target agent.
            AbilityFxModule fxModule;
            GetModuleFromAgent(targetedAgent, out fxModule);

            fxModule.PlayInGameFxBehaviour(
                fxType,
                _currentAgent,
                lifetime
            );
        }

        public override void Step()
        {
        }

        public override void Interrupt()
        {
        }

        public override void Terminate()
        {
        }

        // Always complete / true
        public override bool Complete()
        {
            return true;
        }
    }
}
