/*
 * Writes to output 0 the agents that the current agent's VisionModule lists as near. Start caches
 * that module by agent id. Complete reads it from the cache, so Start must have run for the same
 * agent.
 */
namespace Fentanor.AI.BT.Action.SymbolAction{
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    using Fentanor.AI.Core.Msa;
    using Fentanor.AI.Core.Msa.Module;

    public class FillAgentSetWithVisibleActionNode : ActionBehaviourNode {
        private Dictionary<uint,VisionModule> _agentIdToVision = new Dictionary<uint, VisionModule>();
        public override AbstractBehaviourNode Clone(){
            return new FillAgentSetWithVisibleActionNode();
        }
        public override void Start(){
            if(!_agentIdToVision.ContainsKey(currentAgent.id)) _agentIdToVision[currentAgent.id] = currentAgent.GetModule<VisionModule>();
        }
        public override void Step(){
            
        }

        public override bool Complete(){
            AgentSet agents = new AgentSet();
            // A fresh set is built on each Complete from the module's near ids and distances as
            // they stand at that moment, resolved through the current agent's environment.
            agents.SetNearAgentList(currentAgent.environment, _agentIdToVision[currentAgent.id].nearAgentsId, _agentIdToVision[currentAgent.id].nearAgentsDistance);
            UpdateData<AgentSet>(GetOutputSymbol(0),agents);
            return true;
        }
    }

}
