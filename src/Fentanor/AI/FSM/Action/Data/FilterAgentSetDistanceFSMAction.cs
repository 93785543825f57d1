/*
 * Narrows the AgentSet in parameter 0 to agents whose GetDistance is strictly below the float in
 * parameter 1, while keeping any earlier filter.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.AI.Core.Msa.Module;

namespace Fentanor.AI.FSM.Action.Data {
    public class FilterAgentSetDistanceFSMAction : AbstractFSMAction {

        public override void Evaluate() {
            AgentSet agentSet = AccessData<AgentSet>(GetParametersSymbol(0));
            float maxDist = AccessData<float>(GetParametersSymbol(1));

            // The local copy stops the new predicate from recursing into itself. An agent exactly
            // at maxDist fails the strict < test.
            var where = agentSet.where;
            if(agentSet.where != null)
            {
                agentSet.Where(x => where(x) && agentSet.GetDistance(x) < maxDist);
            }
            else
            {
                agentSet.Where(x => agentSet.GetDistance(x) < maxDist);
            }
        }

        public override AbstractFSMAction Clone() {
            return new FilterAgentSetDistanceFSMAction();
        }
    }

}
