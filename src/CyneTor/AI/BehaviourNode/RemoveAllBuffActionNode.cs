/*
 * Strips the buffs from one agent or from each agent of a set when the node completes. Start and
 * Step do nothing, so the removal happens only in Complete. Parameter slot 0 is checked first for
 * an AgentSet and otherwise read as a single Agent.
 */
using Fentanor.AI.Core.Msa;
using CyneTor.AiModule;

namespace CyneTor.AI.BehaviourNode
{
    public class RemoveAllBuffActionNode : AbstractGenericActionNode<StatModule>
    {
        public override Fentanor.AI.Core.Msa.Module.AbstractBehaviourNode Clone()
        {
            return new RemoveAllBuffActionNode();
        }

        public override void Start()
        {
        }

        public override void Step()
        {
        }

        public override bool Complete()
        {
            AgentSet agentSet = null;
            Agent agent = null;
            if (HasData<AgentSet>(GetParametersSymbol(0)))
            {
                agentSet = AccessData<AgentSet>(GetParametersSymbol(0));
                int count = agentSet.Count;
                for (int k = 0; k < count; k++)
                {
                    RemoveAgentBuffs(agentSet[k]);
                }
            }
            else
            {
                agent = AccessData<Agent>(GetParametersSymbol(0));
                RemoveAgentBuffs(agent);
            }
            return true;
        }

        private void RemoveAgentBuffs(Agent agent)
        {
            GetModuleFromAgent(agent, out StatModule statModule);
            // No buff id is passed here, so the StatModule applies its own rule for which entries
            // it removes.
            statModule.RemoveBuffs();
        }
    }
}
