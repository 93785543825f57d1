/*
 * Finds an agent seen by the current agent's VisionModule whose team name matches parameter 1. It
 * writes the filtered set's first entry to output 0, or null when there is no vision module or no
 * match. Initialize builds the cached module and the filtered AgentSet once per agent id, so it
 * must run for an agent before that agent's Evaluate.
 */
using UnityEngine;
using System.Collections.Generic;

using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.AI.Core.Msa.Module;

namespace Fentanor.AI.FSM.Action.Data {


    public class PickVisibleAgentByTeamFSMAction : AbstractFSMAction {

        private Dictionary<uint, VisionModule> _agentIdToVisionModule = new Dictionary<uint, VisionModule>();
        private Dictionary<uint, AgentSet> _agentIdToAgentSet = new Dictionary<uint, AgentSet>();

        public override AbstractFSMAction Clone() {
            return new PickVisibleAgentByTeamFSMAction();
        }

        public override void Initialize() {
            if(!_agentIdToVisionModule.ContainsKey(currentAgent.id)) {
                _agentIdToVisionModule[currentAgent.id] = currentAgent.GetModule<VisionModule>();

                _agentIdToAgentSet[currentAgent.id] = new AgentSet();
                // Parameter 1 is read each time the predicate runs. CompareTo is
                // culture-sensitive, and agents without a team never match.
                _agentIdToAgentSet[currentAgent.id].Where(x => x.team != null && x.team.name.CompareTo(AccessData<string>(GetParametersSymbol(1))) == 0);
            }
        }

        public override void Evaluate() {
            if(_agentIdToVisionModule[currentAgent.id] == null) UpdateData<Agent>(GetOutputSymbol(0), null);
            else
            {
                _agentIdToAgentSet[currentAgent.id].SetNearAgentList(currentAgent.environment, _agentIdToVisionModule[currentAgent.id].nearAgentsId, _agentIdToVisionModule[currentAgent.id].nearAgentsDistance);
                if(_agentIdToAgentSet[currentAgent.id].Count > 0) UpdateData<Agent>(GetOutputSymbol(0), _agentIdToAgentSet[currentAgent.id][0]);
                else UpdateData<Agent>(GetOutputSymbol(0), null);
            }
        }
    }

}
