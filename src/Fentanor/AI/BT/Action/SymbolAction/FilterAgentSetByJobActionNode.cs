/*
 * Keeps the agents of the set in parameter 0 whose job equals, by ==, the job the environment
 * returns for the name in parameter 1. The matches are written to output 0 in their original
 * order. Start and Step are the empty ones inherited from FilterAgentSetByTeamActionNode.
 */
namespace Fentanor.AI.BT.Action.SymbolAction{
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    using Fentanor.AI.Core.Msa;
    using Fentanor.AI.Core.Msa.Module;
    using Fentanor.AI.Core.Msa.Module.Tag;

    public class FilterAgentSetByJobActionNode : FilterAgentSetByTeamActionNode {
        public override AbstractBehaviourNode Clone(){
            return new FilterAgentSetByJobActionNode();
        }
        public override bool Complete(){
            AgentSet agentSet = AccessData<AgentSet>(GetParametersSymbol(0));
            Job job = currentAgent.environment.GetJobByName(AccessData<string>(GetParametersSymbol(1)));
            List<Agent> filteredList = new List<Agent>();
            for(int i=0; i<agentSet.Count; i++){
                if(agentSet[i].job == job) filteredList.Add(agentSet[i]);
            }
            UpdateData<AgentSet>(GetOutputSymbol(0),new AgentSet(filteredList));
            return true;
        }

    }

}
