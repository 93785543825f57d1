/*
 * Reuses the whole filtering pass of FilterImmuneAgentInAgentSetActionNode and only inverts
 * isValid, so it keeps agents that are not immune to the status. Agents without a StatModule are
 * still dropped.
 */
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using CyneTor.Enum;

namespace CyneTor.AI.BehaviourNode
{
    public class FilterVulnerableAgentInAgentSetActionNode : FilterImmuneAgentInAgentSetActionNode
    {
        public FilterVulnerableAgentInAgentSetActionNode() : base() 
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new FilterVulnerableAgentInAgentSetActionNode();
        }

        protected override bool isValid(StatModule statModule, StatusEnum status)
        {
            return !statModule.IsImmuneToStatus(status);
        }
    }
}
