/*
 * Writes the opponents of the current agent's team to output 0 as an AgentSet, or an empty set
 * when the agent has no team. Several fill nodes derive from this class; they reuse its empty
 * Start and Step and override only Complete.
 */
namespace Fentanor.AI.BT.Action.SymbolAction{
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    using Fentanor.AI.Core.Msa;
    using Fentanor.AI.Core.Msa.Module;

    public class FillAgentSetWithEnemyActionNode : ActionBehaviourNode {
        public override AbstractBehaviourNode Clone(){
            return new FillAgentSetWithEnemyActionNode();
        }
        public override void Start(){
        }
        public override void Step(){
        }
        public override bool Complete(){
            // The list from GetOpponents is wrapped as returned, without being copied.
            List<Agent> agentList = currentAgent.team != null? currentAgent.team.GetOpponents() : new List<Agent>();
            UpdateData<AgentSet>(GetOutputSymbol(0),new AgentSet(agentList));
            return true;
        }
    }

}
