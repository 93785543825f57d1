/*
 * Reuses SetAsIgnoredThreatActionNode's traversal of parameter 0, but clears the ignore flag
 * instead of setting it.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using UnityEngine;

namespace CyneTor.AI.BehaviourNode
{
    public class UnsetAsIgnoredThreatActionNode : SetAsIgnoredThreatActionNode
    {
        public UnsetAsIgnoredThreatActionNode()
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new UnsetAsIgnoredThreatActionNode();
        }

        /// <summary>
        /// Interrupt and Terminate still run the inherited SetBackThreat, which also clears the
        /// flag.
        /// </summary>
        protected override void ApplyAction(ThreatModule threatModule)
        {
            threatModule.threats[currentAgent.id].Ignore(false);
        }
    }
}
