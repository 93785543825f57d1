/*
 * Start sorts the AgentSet from parameter symbol 0 in place, from highest to lowest threat as
 * recorded in the running agent's ThreatModule, then calls Reset on the set. The ThreatModule is
 * cached by agent id before sorting, because OrderThreat looks the reference agent up in that
 * cache.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using System.Collections.Generic;

namespace CyneTor.AI.BehaviourNode
{
    public class OrderAgentSetByThreatActionNode : ActionBehaviourNode
    {
        Dictionary<uint, ThreatModule> _agentIdToThreatModule;

        public OrderAgentSetByThreatActionNode() : base() 
        {
            _agentIdToThreatModule = new Dictionary<uint, ThreatModule>();
        }

        public override AbstractBehaviourNode Clone()
        {
            return new OrderAgentSetByThreatActionNode();
        }

        public override void Start()
        {
            if (!_agentIdToThreatModule.ContainsKey(currentAgent.id))
            {
                _agentIdToThreatModule[currentAgent.id] = currentAgent.GetModule<ThreatModule>();
            }
            AgentSet agentSet = AccessData<AgentSet>(GetParametersSymbol(0));
            agentSet.agents.Sort( (a1, a2) => 
            {
                return OrderThreat(currentAgent, a1, a2);
            }
                );
            agentSet.Reset();
        }

        /// <summary>
        /// Agents found in the threat table come before agents that are not in it, and those found
        /// are ordered by descending threat. Two missing agents compare equal. Example: threats a=5
        /// and b=9, with c missing, give b, a, c. Equal threats return 0, so List.Sort may reorder
        /// them.
        /// </summary>
        public int OrderThreat(Agent reference, Agent a1, Agent a2)
        {
            // The reference agent must have gone through Start first, or this lookup throws a
            // KeyNotFoundException.
            ThreatModule threatModule = _agentIdToThreatModule[reference.id];
            if (!threatModule.threats.ContainsKey(a1.id))
            {
                return threatModule.threats.ContainsKey(a2.id) ? 1 : 0;
            }
            if (!threatModule.threats.ContainsKey(a2.id))
            {
                return -1;
            }
            if (threatModule.threats[a1.id].threat > threatModule.threats[a2.id].threat)
            {
                return -1;
            }
            return threatModule.threats[a1.id].threat < threatModule.threats[a2.id].threat ? 1 : 0;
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
