/*
 * Start sorts the AgentSet from parameter symbol 0 in place, by ascending health or, when the
 * optional boolean parameter 1 is true, by ascending health ratio. It then calls Reset on the set.
 * Both comparers read HealthModules from _agentIdToHealthModule, which Start fills before sorting.
 * They therefore work only with agents that Start has already put in the cache.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using System.Collections.Generic;

namespace CyneTor.AI.BehaviourNode
{
    public class OrderAgentSetByHealthActionNode : ActionBehaviourNode
    {
        /// <summary>
        /// Keyed by agent id and filled only for ids not yet present, so each agent's module is
        /// fetched once per node instance and reused on later Starts. A null module is cached too.
        /// </summary>
        Dictionary<uint, HealthModule> _agentIdToHealthModule;

        public OrderAgentSetByHealthActionNode() : base() 
        {
            _agentIdToHealthModule = new Dictionary<uint, HealthModule>();
        }

        public override AbstractBehaviourNode Clone()
        {
            return new OrderAgentSetByHealthActionNode();
        }

        public override void Start()
        {
            AgentSet agentSet = AccessData<AgentSet>(GetParametersSymbol(0));
            for (int i = 0; i < agentSet.Count; ++i)
            {
                if (!_agentIdToHealthModule.ContainsKey(agentSet.agents[i].id))
                {
                    _agentIdToHealthModule[agentSet.agents[i].id] = agentSet.agents[i].GetModule<HealthModule>();
                }
            }
            // ParametersExist is checked first, so a node without a second parameter falls back to
            // sorting by absolute health.
            if (ParametersExist(1) && AccessData<bool>(GetParametersSymbol(1)))
            {
                agentSet.agents.Sort(
                    (a1, a2) =>
                    {
                        return OrderHealthRatio(a1, a2);
                }
                );
            }
            else
            {
                agentSet.agents.Sort(
                    (a1, a2) =>
                    {
                        return OrderHealth(a1, a2);
                    }
                );

            }
            agentSet.Reset();
        }

        /// <summary>
        /// Returns -1 when a1 has less health, so the lowest health sorts first: healths 50, 20, 35
        /// become 20, 35, 50. Equal values return 0, and since List.Sort is not stable, tied agents
        /// may swap places.
        /// </summary>
        public int OrderHealth(Agent a1, Agent a2)
        {
            HealthModule target1 = _agentIdToHealthModule[a1.id];
            HealthModule target2 = _agentIdToHealthModule[a2.id];
            if (target2.health == target1.health)
            {
                return 0;
            }
            if (target2.health > target1.health)
            {
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// Orders by healthRatio the same way OrderHealth orders by health: ratios 0.9 and 0.4 sort
        /// as 0.4, 0.9.
        /// </summary>
        public int OrderHealthRatio(Agent a1, Agent a2)
        {
            HealthModule target1 = _agentIdToHealthModule[a1.id];
            HealthModule target2 = _agentIdToHealthModule[a2.id];
            if (target2.healthRatio == target1.healthRatio)
            {
                return 0;
            }
            if (target2.healthRatio > target1.healthRatio)
            {
                return -1;
            }
            return 1;
        }

        public override void Step()
        {
        }

        /// <summary>
        /// Interrupt and Terminate do nothing, so the module cache is kept between runs.
        /// </summary>
        public override void Interrupt()
        {
        }

        public override void Terminate()
        {
        }

        public override bool Complete()
        {
            return true;
        }
    }
}
