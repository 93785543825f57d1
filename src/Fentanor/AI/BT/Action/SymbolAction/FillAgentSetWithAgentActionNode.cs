/*
 * Wraps the single agent in parameter 0 into a one-element AgentSet, and writes it to output 0 in
 * Complete.
 */
namespace Fentanor.AI.BT.Action.SymbolAction{
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    using Fentanor.AI.Core.Msa;
    using Fentanor.AI.Core.Msa.Module;

    public class FillAgentSetWithAgentActionNode : ActionBehaviourNode {
        public override AbstractBehaviourNode Clone(){
            return new FillAgentSetWithAgentActionNode();
        }
        public override void Start(){
        }
        public override void Step(){

        }

        public override bool Complete(){
            // When parameter 0 holds null, output 0 is left as it was and the node does not fail.
            if(AccessData<Agent>(GetParametersSymbol(0)) != null){
                List<Agent> agents = new List<Agent>();
                agents.Add(AccessData<Agent>(GetParametersSymbol(0)));
                UpdateData<AgentSet>(GetOutputSymbol(0),new AgentSet(agents));
            }
            return true;
        }

    }

}
