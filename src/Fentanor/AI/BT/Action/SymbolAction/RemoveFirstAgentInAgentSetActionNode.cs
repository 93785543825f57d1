/*
 * Takes the AgentSet in parameter 0, removes the first agent from its agents list, and writes a
 * new AgentSet built from that list to output 0. A null or empty set calls Fail() instead.
 * Complete returns true in every case, and Start and Step do nothing.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;

namespace Fentanor.AI.BT.Action.SymbolAction
{
    public class RemoveFirstAgentInAgentSetActionNode : ActionBehaviourNode
    {
        #region Implementation of AbstractBehaviourNode

        /*
         * Parameters:
         *  - AgentSet
         *  
         * Outputs:
         *   - AgentSet w/o first Agent
         */
        
        public override AbstractBehaviourNode Clone()
        {
            return new RemoveFirstAgentInAgentSetActionNode();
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
            // The Count < 1 test stops RemoveAt(0) below from running on an empty set.
            if (agentSet == null || agentSet.Count < 1) Fail();
            else
            {
                // The output set is built from the list after the removal; [A, B, C] yields a set
                // of [B, C].
                List<Agent> newAgentList = agentSet.agents;
                newAgentList.RemoveAt(0);
                UpdateData<AgentSet>(GetOutputSymbol(0), new AgentSet(newAgentList));
            }
            return true;
        }

        #endregion
    }
}
