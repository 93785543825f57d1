/*
 * Generic action that stores a value of type T on another agent's blackboard: parameter 0 is the
 * target agent, parameter 1 the key and parameter 2 the value. Initialize makes sure the current
 * agent has a BlackboardModule, creating and attaching one when GetModule returns null. Evaluate
 * does the same for the target agent before writing.
 */
using UnityEngine;
using System.Collections.Generic;

using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.AI.Core.Msa.Module;

namespace Fentanor.AI.FSM.Action.Data {

    public class WriteDataToAgentBlackboardFSMActionNode<T> : AbstractFSMAction {
        private Dictionary<uint, BlackboardModule> _agentIdToBlackboardModule = new Dictionary<uint, BlackboardModule>();

        public override AbstractFSMAction Clone() {
            return new WriteDataToAgentBlackboardFSMActionNode<T>();
        }

        public override void Initialize() {
            if(!_agentIdToBlackboardModule.ContainsKey(currentAgent.id)) {
                _agentIdToBlackboardModule[currentAgent.id] = currentAgent.GetModule<BlackboardModule>();

                if(_agentIdToBlackboardModule[currentAgent.id] == null) {
                    _agentIdToBlackboardModule[currentAgent.id] = new BlackboardModule();
                    currentAgent.AddModule<BlackboardModule>(_agentIdToBlackboardModule[currentAgent.id]);
                }
            }
        }

        public override void Evaluate() {
            Agent agent = AccessData<Agent>(GetParametersSymbol(0));
            BlackboardModule blackboardModule = agent.GetModule<BlackboardModule>();
            if(blackboardModule == null) {
                blackboardModule = new BlackboardModule();
                agent.AddModule<BlackboardModule>(blackboardModule);
            }
            // Key and value are both read at evaluation time, so the written entry always reflects
            // the current contents of parameters 1 and 2.
            blackboardModule.data.Set<T>(AccessData<string>(GetParametersSymbol(1)), AccessData<T>(GetParametersSymbol(2)));
        }
    }

}
