/*
 * Writes the last agent of the set in parameter 0 to output 0, or calls Fail when the set is
 * empty.
 */
namespace Fentanor.AI.BT.Action.SymbolAction{
    using UnityEngine;
    using System;
    using Fentanor.AI.Core.Msa;
    using Fentanor.AI.Core.Msa.Module;

    public class SelectLastAgentInAgentSetActionNode : SelectFirstAgentInAgentSetActionNode {
        public override AbstractBehaviourNode Clone(){
            return new SelectLastAgentInAgentSetActionNode();
        }
        public override bool Complete(){
            AgentSet agents = AccessData<AgentSet>(GetParametersSymbol(0));
            if(agents.Count > 0 ) {
                // Count-1 is a valid index only because the empty case is excluded by the check
                // above.
                UpdateData<Agent>(GetOutputSymbol(0),agents[ agents.Count-1 ]);
            }
            else{
                Fail();
            }
            return true;
        }
    }

}
