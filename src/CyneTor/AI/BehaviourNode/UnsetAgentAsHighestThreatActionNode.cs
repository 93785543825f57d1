/*
 * A variant of SetAgentAsHighestThreatActionNode whose per-module action clears a forced threat.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using CyneTor.Type;

namespace CyneTor.AI.BehaviourNode
{
    public class UnsetAgentAsHighestThreatActionNode : SetAgentAsHighestThreatActionNode
    {
        public UnsetAgentAsHighestThreatActionNode()
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new UnsetAgentAsHighestThreatActionNode();
        }
        
        /// <summary>
        /// Calls Force(false) on the entry that the module holds under the given agent's id, not
        /// the current agent's.
        /// </summary>
        protected override void ApplyAction(ThreatModule threatModule, Agent agent)
        {
            threatModule.threats[agent.id].Force(false);
        }
    }
}
