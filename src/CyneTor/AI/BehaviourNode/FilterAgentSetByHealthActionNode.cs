/*
 * Start makes one pass over the AgentSet from parameter symbol 0 and keeps the agents whose
 * HealthModule health ratio lies above or below a threshold. It stores them as a new AgentSet on
 * output symbol 0. Step does nothing and Complete returns true.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using System.Collections.Generic;

namespace CyneTor.AI.BehaviourNode
{
    public class FilterAgentSetByHealthActionNode : ActionBehaviourNode
    {
        public FilterAgentSetByHealthActionNode() : base() 
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new FilterAgentSetByHealthActionNode();
        }

        public override void Start()
        {
            AgentSet set = AccessData<AgentSet>(GetParametersSymbol(0));
            // Parameter 2 picks the side: true keeps ratios above the threshold from parameter 1,
            // false keeps ratios below it.
            float threshold = AccessData<float>(GetParametersSymbol(1));
            bool overThreshold = AccessData<bool>(GetParametersSymbol(2));
            List<Agent> filtred = new List<Agent>();
            for (int i = 0; i < set.Count; ++i)
            {
                Agent target = set[i];
                HealthModule healthModule = target.GetModule<HealthModule>();
                // An agent with no HealthModule is left out in either mode.
                if (healthModule == null)
                {
                    continue;
                }
                // Both comparisons are strict, so a ratio equal to the threshold is dropped either
                // way. With a threshold of 0.5, a ratio of 0.5 is kept neither when overThreshold
                // is true nor when it is false.
                if (overThreshold && healthModule.healthRatio > threshold ||
                    !overThreshold && healthModule.healthRatio < threshold)
                {
                    filtred.Add(target);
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
