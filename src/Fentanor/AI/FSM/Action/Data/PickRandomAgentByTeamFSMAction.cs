/*
 * Writes a random agent of the team named by parameter 0 to output 0, or null for a missing or
 * empty team. Random.Range's int overload excludes its upper bound, so the index stays within 0 to
 * Count-1.
 */
using UnityEngine;

using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.AI.Core.Msa.Module;

namespace Fentanor.AI.FSM.Action.Data {
    public class PickRandomAgentByTeamFSMAction : AbstractFSMAction {

        public override void Evaluate() {
            Team team = currentAgent.environment.GetTeamByName(AccessData<string>(GetParametersSymbol(0)));

            Agent output = team != null && team.agents.Count > 0 ? team.agents[Random.Range(0, team.agents.Count)] : null;

            UpdateData<Agent>(GetOutputSymbol(0), output);
        }

        public override AbstractFSMAction Clone() {
            return new PickRandomAgentByTeamFSMAction();
        }
    }

}
