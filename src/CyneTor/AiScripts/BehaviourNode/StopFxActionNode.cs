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
    /// Stops an AbilityFxModule fx on one agent or on each agent of a set. It finishes in Start.
    /// </summary>
    public class StopFxActionNode : AbstractGenericActionNode<AbilityFxModule>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:StopFxActionNode"/> class.
        /// </summary>
        public StopFxActionNode() : base()
        {
        }

        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns></returns>
        public override AbstractBehaviourNode Clone()
        {
            return new StopFxActionNode();
        }

        /// <summary>
        /// Starts and initializes the logic.
        /// </summary>
        public override void Start()
        {
            // Parameter 1 is an Agent or an AgentSet. Every targeted agent must carry an
            // AbilityFxModule.
            if (HasData<Agent>(GetParametersSymbol(1)))
            {
                FxEnum fxType = (AccessData<AbstractEnumSymbol>(GetParametersSymbol(0)) as FxSymbolEnum).CurrentEnum;
                Agent targetedAgent = AccessData<Agent>(GetParametersSymbol(1));

                StopFx(targetedAgent, ref fxType);
            }
            else
            {
                AgentSet targetedAgentSet = AccessData<AgentSet>(GetParametersSymbol(1));
                int count = targetedAgentSet.Count;

                // With an empty set nothing is stopped, and parameter 0 is never read.
                if (count > 0)
                {
                    // The fx type is read once and shared by every agent in the set.
                    FxEnum fxType = (AccessData<AbstractEnumSymbol>(GetParametersSymbol(0)) as FxSymbolEnum).CurrentEnum;

                    for (int i = 0; i < count; i++)
                    {
                        StopFx(targetedAgentSet[i], ref fxType);
                    }
                }
            }
        }

        /// <summary>
        /// Stops the fx on the agent in parameter.
        /// </summary>
        /// <param name="targetedAgent">The targeted agent.</param>
        /// <param name="fxType">Type of the fx.</param>
        private void StopFx(Agent targetedAgent, ref FxEnum fxType)
        {
            AbilityFxModule module;

            GetModuleFromAgent(targetedAgent, out module);
            module.StopInGameFxBehaviour(fxType);
        }

        /// <summary>
        /// Updates the logic as long as Complete returns false.
        /// </summary>
        public override void Step()
        {
        }

        /// <summary>
        /// Updates the logic after the Step function has been called.
        /// </summary>
        public override bool Complete()
        {
            return true;
        }
    }
}
