/*
 * Writes the first agent of the set in parameter 0 to output 0, or calls Fail when the set is
 * empty. The other select nodes derive from this class and override only Complete, keeping its
 * empty Start and Step.
 */
namespace Fentanor.AI.BT.Action.SymbolAction{
    using UnityEngine;
    using System;
    using Fentanor.AI.Core.Msa;
    using Fentanor.AI.Core.Msa.Module;

    public class SelectFirstAgentInAgentSetActionNode : ActionBehaviourNode {
        public override AbstractBehaviourNode Clone(){
            return new SelectFirstAgentInAgentSetActionNode();
        }
        public override void Start(){
            
        }
        public override void Step(){
            
        }
        public override bool Complete(){
            AgentSet agents = AccessData<AgentSet>(GetParametersSymbol(0));
            if(agents.Count > 0 ) {
                UpdateData<Agent>(GetOutputSymbol(0),agents[0]);
            }
            else{
                Fail();
            }
            return true;
        }
    }

}
