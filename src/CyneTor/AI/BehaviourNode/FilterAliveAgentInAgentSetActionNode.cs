/*
 * Start keeps only the agents of parameter symbol 0 whose HealthModule reports isAlive. It stores
 * them, in their original order, as a new AgentSet on output symbol 0, and the input set is not
 * changed.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using System.Collections.Generic;

namespace CyneTor.AI.BehaviourNode
{
    public class FilterAliveAgentInAgentSetActionNode : ActionBehaviourNode
    {
        public FilterAliveAgentInAgentSetActionNode() : base() 
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new FilterAliveAgentInAgentSetActionNode();
        }

        public override void Start()
        {
            AgentSet set = AccessData<AgentSet>(GetParametersSymbol(0));
            List<Agent> filtred = new List<Agent>();
            for (int i = 0; i < set.Count; ++i)
            {
                HealthModule healthModule = set[i].GetModule<HealthModule>();
                // An agent without a HealthModule is treated as not alive and dropped.
                if (healthModule != null && healthModule.isAlive)
                {
                    filtred.Add(set[i]);
                }
            }
            UpdateData(GetOutputSymbol(0), new AgentSet(filtred));
        }

        public override void Step()
        {
        }

        public override bool Complete()
        {
            return true;
        }
    }
}
