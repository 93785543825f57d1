/*
 * Writes one agent, picked at random from the set in parameter 0, to output 0. It calls Fail when
 * the set is null or empty.
 */
namespace Fentanor.AI.BT.Action.SymbolAction{
    using UnityEngine;
    using System;
    using Fentanor.AI.Core.Msa;
    using Fentanor.AI.Core.Msa.Module;

    public class SelectRandomAgentInAgentListActionNode : SelectFirstAgentInAgentSetActionNode {
        public override AbstractBehaviourNode Clone(){
            return new SelectRandomAgentInAgentListActionNode();
        }
        public override bool Complete(){
            AgentSet agents = AccessData<AgentSet>(GetParametersSymbol(0));
            if (agents == null) Fail();
            else if(agents.Count > 0 ) {
                // The integer overload of Random.Range excludes its upper bound, so the index
                // falls between 0 and Count-1.
                UpdateData<Agent>(GetOutputSymbol(0),agents[ UnityEngine.Random.Range(0,agents.Count) ]);
            }
            else{
                Fail();
            }
            return true;
        }
    }

}
