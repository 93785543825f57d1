/*
 * Concatenates the agents of the sets in parameters 0 and 1 into a new set in output 0, or calls
 * Fail when either set is null. The order is kept: the first set, then the second.
 */
namespace Fentanor.AI.BT.Action.SymbolAction{
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    using Fentanor.AI.Core.Msa;
    using Fentanor.AI.Core.Msa.Module;
    using Fentanor.AI.Core.Msa.Module.Tag;

    public class FillAgentSetWithTwoAgentSetNode : ActionBehaviourNode {
        public override AbstractBehaviourNode Clone(){
            return new FillAgentSetWithTwoAgentSetNode();
        }
        public override void Start(){

        }
        public override void Step(){

        }
        public override bool Complete(){
            AgentSet agentSet1 = AccessData<AgentSet>(GetParametersSymbol(0));
            AgentSet agentSet2 = AccessData<AgentSet>(GetParametersSymbol(1));
            if(agentSet1 != null && agentSet2 != null){
                // Duplicates are not removed. For example, [A, B] and [B, C] give [A, B, B, C].
                List<Agent> agentFusion = new List<Agent>();
                agentFusion.AddRange(agentSet1.agents);
                agentFusion.AddRange(agentSet2.agents);
                UpdateData<AgentSet>(GetOutputSymbol(0),new AgentSet(agentFusion));
            }
            else Fail();
            return true;
        }

    }

}
