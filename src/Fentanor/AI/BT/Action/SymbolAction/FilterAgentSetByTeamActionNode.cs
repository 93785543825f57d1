/*
 * Keeps the agents of the set in parameter 0 whose team equals, by ==, the team the environment
 * returns for the name in parameter 1. The matches are written to output 0 in their original
 * order. Start and Step are empty, and all the work happens in Complete. The job, circle, cone and
 * rectangle filters derive from this class and override only Complete.
 */
namespace Fentanor.AI.BT.Action.SymbolAction{
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    using Fentanor.AI.Core.Msa;
    using Fentanor.AI.Core.Msa.Module;
    using Fentanor.AI.Core.Msa.Module.Tag;

    public class FilterAgentSetByTeamActionNode : ActionBehaviourNode {
        public override AbstractBehaviourNode Clone(){
            return new FilterAgentSetByTeamActionNode();
        }
        public override void Start(){

        }
        public override void Step(){

        }
        public override bool Complete(){
            AgentSet agentSet = AccessData<AgentSet>(GetParametersSymbol(0));
            Team team = currentAgent.environment.GetTeamByName(AccessData<string>(GetParametersSymbol(1)));
            List<Agent> filteredList = new List<Agent>();
            for(int i=0; i<agentSet.Count; i++){
                if(agentSet[i].team == team) filteredList.Add(agentSet[i]);
            }
            UpdateData<AgentSet>(GetOutputSymbol(0),new AgentSet(filteredList));
            return true;
        }

    }

}
