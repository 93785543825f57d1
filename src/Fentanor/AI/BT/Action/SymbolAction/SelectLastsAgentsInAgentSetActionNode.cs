/*
 * Copies the last n agents of the set in parameter 0 into a new set in output 0, where n is the
 * int in parameter 1. It calls Fail when no agents are selected.
 */
namespace Fentanor.AI.BT.Action.SymbolAction{
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    using Fentanor.AI.Core.Msa;
    using Fentanor.AI.Core.Msa.Module;

    public class SelectLastsAgentsInAgentSetActionNode : SelectFirstAgentInAgentSetActionNode {
        public override AbstractBehaviourNode Clone(){
            return new SelectLastsAgentsInAgentSetActionNode();
        }
        public override bool Complete(){
            AgentSet agentSet = AccessData<AgentSet>(GetParametersSymbol(0));
            // count is the lowest index taken, and agents are added from the end backwards, so the
            // output is reversed. For example, [A, B, C, D] with n of 2 gives index 2 and output
            // [D, C]. An n larger than the set clamps to 0 and takes everything.
            int count = Mathf.Max(0, agentSet.Count - AccessData<int>(GetParametersSymbol(1)));
            List<Agent> agents = new List<Agent>();
            for(int i=agentSet.Count-1; i>=count; i--){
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
