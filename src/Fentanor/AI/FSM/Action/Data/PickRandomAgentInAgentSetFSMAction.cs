/*
 * Writes a random agent of the AgentSet in parameter 0 to output 0, or null when the set is empty.
 * The exclusive upper bound of Random.Range keeps the index below Count.
 */
using UnityEngine;

using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.AI.Core.Msa.Module;

namespace Fentanor.AI.FSM.Action.Data {
    public class PickRandomAgentInAgentSetFSMAction : AbstractFSMAction {

        public override void Evaluate() {
            AgentSet agentSet = AccessData<AgentSet>(GetParametersSymbol(0));

            if(agentSet.Count > 0) UpdateData<Agent>(GetOutputSymbol(0), agentSet[Random.Range(0, agentSet.Count)]);
            else UpdateData<Agent>(GetOutputSymbol(0), null);
        }

        public override AbstractFSMAction Clone() {
            return new PickRandomAgentInAgentSetFSMAction();
        }
    }

}
