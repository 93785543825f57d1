/*
 * Inherits the empty Start and Step from the remove-first node and overrides Complete to drop the
 * last agent instead. A null or empty set fails the same way.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;

namespace Fentanor.AI.BT.Action.SymbolAction
{
    public class RemoveLastAgentInAgentSetActionNode : RemoveFirstAgentInAgentSetActionNode
    {
        #region Overrides of RemoveFirstAgentInAgentSetActionNode

        /*
         * Parameters:
         *  - AgentSet
         *  
         * Outputs:
         *   - AgentSet w/o last Agent
         */
        
        public override AbstractBehaviourNode Clone()
        {
            return new RemoveLastAgentInAgentSetActionNode();
        }

        public override bool Complete()
        {
            AgentSet agentSet = AccessData<AgentSet>(GetParametersSymbol(0));
            if (agentSet == null || agentSet.Count < 1) Fail();
            else
            {
                List<Agent> newAgentList = agentSet.agents;
                // Count - 1 is the last index, so [A, B, C] loses C and the output is [A, B]. The
                // empty check above keeps this index from becoming -1.
                newAgentList.RemoveAt(newAgentList.Count - 1);
                UpdateData<AgentSet>(GetOutputSymbol(0), new AgentSet(newAgentList));
            }
            return true;
        }

        #endregion
    }
}
