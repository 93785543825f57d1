/*
 * Narrows the AgentSet in parameter 0 to agents whose job equals the one named by parameter 1,
 * combined with any filter already set.
 */
using System;

using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.AI.Core.Msa.Module;

namespace Fentanor.AI.FSM.Action.Data {
    public class FilterAgentSetByJobFSMAction : AbstractFSMAction {

        public override void Evaluate() {
            AgentSet agentSet = AccessData<AgentSet>(GetParametersSymbol(0));

            Job job = currentAgent.environment.GetJobByName(AccessData<string>(GetParametersSymbol(1)));

            // Copying the old predicate into a local keeps the new lambda from calling itself
            // after Where replaces agentSet.where. Each Evaluate wraps one more layer.
            var where = agentSet.where;
            if(agentSet.where != null)
            {
                agentSet.Where(x => where(x) && x.job == job);
            }
            else
            {
                agentSet.Where(x => x.job == job);
            }
        }

        public override AbstractFSMAction Clone() {
            return new FilterAgentSetByJobFSMAction();
        }
    }

}
