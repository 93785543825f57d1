/*
 * Sorts the agents of the AgentSet in parameter 0 by distance from the current agent, nearest
 * first, then calls Reset on the set. All of this happens in Complete, which returns true.
 */
using System;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using UnityEngine;

namespace Fentanor.AI.BT.Action.SymbolAction
{
    public class OrderAgentSetByDistanceActionNode : ActionBehaviourNode
    {
        #region Implementation of AbstractBehaviourNode

        /*
         * Parameters:
         *  - AgentSet
         *  
         * Outputs:
         *   - nothing
         */
        
        public override AbstractBehaviourNode Clone()
        {
            return new OrderAgentSetByDistanceActionNode();
        }

        #endregion

        #region Implementation of ActionBehaviourNode

        public override void Start()
        {
            // nothing to do
        }

        public override void Step()
        {
            // nothing to do
        }

        public override bool Complete()
        {
            AgentSet agentSet = AccessData<AgentSet>(GetParametersSymbol(0));
            agentSet.agents.Sort(delegate(Agent a1, Agent a2)
            {
                // Squared distances keep the same order as true distances without computing square
                // roots; agents 3 m and 4 m away compare as 9 and 16. List.Sort is not stable, so
                // agents at equal distance may swap places.
                return (currentAgent.actor.position - a1.actor.position).sqrMagnitude.CompareTo((currentAgent.actor.position - a2.actor.position).sqrMagnitude);
            });
            agentSet.Reset();
            return true;
        }

        #endregion
    }
}
