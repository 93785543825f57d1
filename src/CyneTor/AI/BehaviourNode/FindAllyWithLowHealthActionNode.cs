/*
 * Step scans the running agent's team for the living agent with the lowest HealthModule health
 * ratio, and stores that agent on output symbol 0 on every step.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;

namespace CyneTor.AI.BehaviourNode
{
    public class FindAllyWithLowHealthActionNode : ActionBehaviourNode
    {
        public FindAllyWithLowHealthActionNode() : base() 
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new FindAllyWithLowHealthActionNode();
        }

        public override void Start()
        {
        }

        public override void Step()
        {
            Agent lowTarget = null;
            // Starting at positive infinity means the first living agent with a HealthModule is
            // always taken. The strict < keeps the first of tied agents: ratios 0.8, 0.3, 0.3
            // select the second agent. If no agent qualifies, null is stored.
            float healthRatio = float.PositiveInfinity;
            foreach (Agent target in currentAgent.team.agents)
            {
                if (target.GetModule<HealthModule>() != null && target.GetModule<HealthModule>().healthRatio < healthRatio && target.GetModule<HealthModule>().isAlive)
                {
                    healthRatio = target.GetModule<HealthModule>().healthRatio;
                    lowTarget = target;
                }
            }
            UpdateData(GetOutputSymbol(0), lowTarget);
        }

        public override bool Complete()
        {
            return true;
        }
    }
}
