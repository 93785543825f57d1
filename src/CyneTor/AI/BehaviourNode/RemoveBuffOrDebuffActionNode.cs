/*
 * Removes one buff, chosen by the id in parameter slot 1, from one agent or from each agent of a
 * set, and does this work in Start; Complete finishes at once. StatModules are looked up through
 * each agent and cached by agent id for later runs of this node instance.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using System.Collections.Generic;

namespace CyneTor.AI.BehaviourNode
{
    public class RemoveBuffOrDebuffActionNode : ActionBehaviourNode
    {
        /// <summary>
        /// Cache of StatModules keyed by agent id. An agent without a StatModule is not cached, so
        /// its lookup is repeated every time.
        /// </summary>
        private Dictionary<uint, StatModule> _agentIdToStat = new Dictionary<uint, StatModule>();

        public override AbstractBehaviourNode Clone()
        {
            return new RemoveBuffOrDebuffActionNode();
        }

        public override void Start()
        {
            AgentSet agentSet = null;
            Agent agent = null;

            // The same id removes either a buff or a debuff; RemoveBuff is given no hint of which
            // kind it is.
            int buffId = AccessData<int>(GetParametersSymbol(1));

            if (HasData<AgentSet>(GetParametersSymbol(0)))
                agentSet = AccessData<AgentSet>(GetParametersSymbol(0));
            else
                agent = AccessData<Agent>(GetParametersSymbol(0));

            if (agentSet != null)
            {
                for (int k = 0; k < agentSet.Count; k++)
                {
                    RemoveBuffToAgent(agentSet.agents[k], buffId);
                }
            }
            else
                RemoveBuffToAgent(agent, buffId);
        }

        private void RemoveBuffToAgent(Agent agent, int buffId)
        {
            StatModule statModule = FindStatModule(agent);
            statModule.RemoveBuff(buffId);
        }

        private StatModule FindStatModule(Agent agent)
        {
            if (_agentIdToStat.ContainsKey(agent.id))
                return _agentIdToStat[agent.id];

            StatModule module = agent.GetModule<StatModule>();
            if (module != null)
            {
                _agentIdToStat[agent.id] = module;
                return module;
            }
            return null;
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
