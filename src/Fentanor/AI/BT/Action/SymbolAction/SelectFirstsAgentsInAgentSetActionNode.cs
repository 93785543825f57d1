/*
 * Copies the first n agents of the set in parameter 0 into a new set in output 0, where n is the
 * int in parameter 1. It calls Fail when that selects no agents.
 */
namespace Fentanor.AI.BT.Action.SymbolAction{
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    using Fentanor.AI.Core.Msa;
    using Fentanor.AI.Core.Msa.Module;

    public class SelectFirstsAgentsInAgentSetActionNode : SelectFirstAgentInAgentSetActionNode {
        public override AbstractBehaviourNode Clone(){
            return new SelectFirstsAgentsInAgentSetActionNode();
        }
        public override bool Complete(){
            AgentSet agentSet = AccessData<AgentSet>(GetParametersSymbol(0));
            // Clamping to Count keeps indexes in range. For example, n of 5 on a set of 3 takes
            // all 3, while n of 0 or less takes none and fails.
            int count = Mathf.Min(AccessData<int>(GetParametersSymbol(1)), agentSet.Count);
            List<Agent> agents = new List<Agent>();
            for(int i=0; i<count; i++){
                agents.Add(agentSet[i]);
            }
            if(agents.Count > 0 ) {
                UpdateData<AgentSet>(GetOutputSymbol(0),new AgentSet(agents));
            }
            else{
                Fail();
            }
            return true;
        }
    }

}
