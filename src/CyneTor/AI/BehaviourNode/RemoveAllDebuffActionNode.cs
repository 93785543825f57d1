/*
 * Clears debuffs from one agent or from each agent of a set when the node completes, using the
 * same target lookup as the buff-removal node. Nothing runs in Start or Step.
 */
using Fentanor.AI.Core.Msa;
using CyneTor.AiModule;

namespace CyneTor.AI.BehaviourNode
{
    public class RemoveAllDebuffActionNode : AbstractGenericActionNode<StatModule>
    {
        public override Fentanor.AI.Core.Msa.Module.AbstractBehaviourNode Clone()
        {
            return new RemoveAllDebuffActionNode();
        }

        public override void Step()
        {
        }

        public override void Start()
        {
        }

        public override bool Complete()
        {
            AgentSet agentSet = null;
            Agent agent = null;
            // An AgentSet in parameter slot 0 takes priority; otherwise the slot is read as a
            // single Agent.
            if (HasData<AgentSet>(GetParametersSymbol(0)))
            {
                agentSet = AccessData<AgentSet>(GetParametersSymbol(0));
                int count = agentSet.Count;
                for (int k = 0; k < count; k++)
                {
                    RemoveAgentDebuffs(agentSet[k]);
                }
            }
            else
            {
                agent = AccessData<Agent>(GetParametersSymbol(0));
                RemoveAgentDebuffs(agent);
            }
            return true;
        }

        private void RemoveAgentDebuffs(Agent agent)
        {
            GetModuleFromAgent(agent, out StatModule statModule);
            // Only RemoveDebuffs is called, so this node leaves the buffs on the same agent in
            // place.
            statModule.RemoveDebuffs();
        }
    }
}
