/*
 * Writes every agent of the current agent's environment to output 0. The current agent is left out
 * unless the bool in parameter 0 is true. Start and Step are the empty ones inherited from
 * FillAgentSetWithEnemyActionNode.
 */
namespace Fentanor.AI.BT.Action.SymbolAction{
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    using Fentanor.AI.Core.Msa;
    using Fentanor.AI.Core.Msa.Module;

    public class FillAgentSetWithAllActionNode : FillAgentSetWithEnemyActionNode {
        public override AbstractBehaviourNode Clone(){
            return new FillAgentSetWithAllActionNode();
        }
        public override bool Complete(){
            // Copying the list means that removing the current agent below leaves the
            // environment's own list unchanged.
            List<Agent> agentList = new List<Agent>(currentAgent.environment.agents);
            bool isIncluded = AccessData<bool>(GetParametersSymbol(0));
            if(!isIncluded){
                int index = agentList.IndexOf(currentAgent);
                if(index != -1 ) agentList.RemoveAt(index);
            }
            
            UpdateData<AgentSet>(GetOutputSymbol(0),new AgentSet(agentList));
            return true;
        }
    }

}
