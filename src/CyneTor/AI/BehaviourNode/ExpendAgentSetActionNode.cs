/*
 * Complete builds a new AgentSet from the agents under parameter symbol 0 plus the agent under
 * parameter symbol 1. It stores the result back under parameter symbol 0, not on an output symbol.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using System.Collections.Generic;

namespace CyneTor.AI.BehaviourNode
{
    public class ExpendAgentSetActionNode : ActionBehaviourNode
    {
        public ExpendAgentSetActionNode() : base() 
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new ExpendAgentSetActionNode();
        }

        public override void Start()
        {
        }

        public override void Step()
        {
        }

        public override bool Complete()
        {
            AgentSet set = AccessData<AgentSet>(GetParametersSymbol(0));
            Agent agent = AccessData<Agent>(GetParametersSymbol(1));
            // The agents are copied into a fresh list, so the AgentSet read here is not changed.
            // The added agent is not checked against the list, so an agent already present appears
            // twice.
            List<Agent> list = new List<Agent>(set.agents);
            list.Add(agent);
            UpdateData(GetParametersSymbol(0), new AgentSet(list));
            return true;
        }
    }
}
