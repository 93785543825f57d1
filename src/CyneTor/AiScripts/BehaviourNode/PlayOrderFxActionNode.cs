/*
 * Follows the same flow as the generic effect node, but works through each target's OrderFxModule.
 * Parameter 0 names the effect, parameter 1 holds an Agent or an AgentSet, and parameter 2 is an
 * optional lifetime. Start binds interruption and termination, then plays the effect with the
 * current agent as source; Interrupt and Terminate both run Stop. Step is empty and Complete
 * returns true right away.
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
    /// Performs an in game Fx play for selection or action feedback. (Channel enabled)
    /// </summary>
    public class PlayOrderFxActionNode : AbstractGenericActionNode<OrderFxModule>
    {
        public PlayOrderFxActionNode()
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new PlayOrderFxActionNode();
        }

        public override void Start()
        {
            BindTreeInteruption();
            BindTreeTerminate();
            FxEnum fxType = (AccessData<AbstractEnumSymbol>(GetParametersSymbol(0)) as FxSymbolEnum).CurrentEnum;
            // The lifetime becomes -1 unless parameter 2 exists and holds a float.
            float lifeTime = (ParametersExist(2) && HasData<float>(GetParametersSymbol(2)))
                ? AccessData<float>(GetParametersSymbol(2))
                : -1.0f;

            // Single target
            if (HasData<Agent>(GetParametersSymbol(1)))
            {
                PlayFx(AccessData<Agent>(GetParametersSymbol(1)), ref fxType, ref lifeTime);
            }
            // Several targets
            else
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
        }

        /// <summary>
        /// Plays on the target's own OrderFxModule with no extra arguments; the ref parameters are
        /// only forwarded.
        /// </summary>
        private void PlayFx(Agent targetedAgent, ref FxEnum fxType, ref float lifetime)
        {
            // Relay to target agent.
            OrderFxModule orderFxModule;
            GetModuleFromAgent(targetedAgent, out orderFxModule);

            orderFxModule.PlayInGameFxBehaviour(
                fxType,
                _currentAgent,
                lifetime
            );
        }

        /// <summary>
        /// Rebuilds the type and the targets from the current parameter data instead of values
        /// saved in Start, so if parameter 1 changed in the meantime, the stop goes to the new
        /// targets.
        /// </summary>
        private void Stop()
        {
            FxEnum fxType = (AccessData<AbstractEnumSymbol>(GetParametersSymbol(0)) as FxSymbolEnum).CurrentEnum;

            // Single target
            if (HasData<Agent>(GetParametersSymbol(1)))
            {
                StopFx(AccessData<Agent>(GetParametersSymbol(1)), ref fxType);
            }
            // Several targets
            else
            {
                AgentSet targetAgentSet = AccessData<AgentSet>(GetParametersSymbol(1));
                int countAgent = targetAgentSet.Count;

                if (countAgent > 0)
                {
                    for (int i = 0; i < countAgent; ++i)
                    {
                        Agent targetedAgent = targetAgentSet[i];
                        StopFx(targetedAgent, ref fxType);
                    }
                }
            }
        }

        /// <summary>
        /// Stopping needs only the effect type; no source or lifetime is passed.
        /// </summary>
        private void StopFx(Agent targetedAgent, ref FxEnum fxType)
        {
            // Relay to target agent.
            OrderFxModule orderFxModule;
            GetModuleFromAgent(targetedAgent, out orderFxModule);
            orderFxModule.StopInGameFxBehaviour(fxType);
        }

        public override void Step()
        {
        }

        public override void Interrupt()
        {
            Stop();
        }

        public override void Terminate()
        {
            Stop();
        }

        // Always complete / true for Play behaviours
        public override bool Complete()
        {
            return true;
        }
    }
}
