/*
 * Job-based agent pickers. The first three look up the job named by parameter 0 and write its
 * first, last or a random agent to output 0, falling back to null for an unknown or empty job. The
 * fourth filters agents reported by the current agent's VisionModule down to that job. It uses
 * per-agent caches filled in Initialize, which must run for an agent before its Evaluate.
 */
using UnityEngine;
using System.Collections.Generic;

using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.AI.Core.Msa.Module;

namespace Fentanor.AI.FSM.Action.Data {

    public class PickFirstAgentByJobFSMAction : AbstractFSMAction {

        public override void Evaluate() {
            Job job = currentAgent.environment.GetJobByName(AccessData<string>(GetParametersSymbol(0)));

            Agent output = job != null && job.agents.Count > 0 ? job.agents[0] : null;

            UpdateData<Agent>(GetOutputSymbol(0), output);
        }

        public override AbstractFSMAction Clone() {
            return new PickFirstAgentByJobFSMAction();
        }
    }

    public class PickLastAgentByJobFSMAction : AbstractFSMAction {

        public override void Evaluate() {
            Job job = currentAgent.environment.GetJobByName(AccessData<string>(GetParametersSymbol(0)));

            // The last index is Count-1, so 2 for a job with three agents.
            Agent output = job != null && job.agents.Count > 0 ? job.agents[job.agents.Count-1] : null;

            UpdateData<Agent>(GetOutputSymbol(0), output);
        }

        public override AbstractFSMAction Clone() {
            return new PickLastAgentByJobFSMAction();
        }
    }

    public class PickRandomAgentByJobFSMAction : AbstractFSMAction {

        public override void Evaluate() {
            Job job = currentAgent.environment.GetJobByName(AccessData<string>(GetParametersSymbol(0)));

            // The int overload of Random.Range excludes its upper bound, so any index from 0 to
            // Count-1 can be chosen.
            Agent output = job != null && job.agents.Count > 0 ? job.agents[Random.Range(0, job.agents.Count)] : null;

            UpdateData<Agent>(GetOutputSymbol(0), output);
        }

        public override AbstractFSMAction Clone() {
            return new PickRandomAgentByJobFSMAction();
        }
    }

    public class PickVisibleAgentByJobFSMAction : AbstractFSMAction {

        private Dictionary<uint, VisionModule> _agentIdToVisionModule = new Dictionary<uint, VisionModule>();
        private Dictionary<uint, AgentSet> _agentIdToAgentSet = new Dictionary<uint, AgentSet>();
        /// <summary>
        /// The job is resolved once per agent in Initialize, so a later change to parameter 0 does
        /// not affect that agent's filter.
        /// </summary>
        private Dictionary<uint, Job> _agentIdToSearchedJob = new Dictionary<uint, Job>();

        public override AbstractFSMAction Clone() {
            return new PickVisibleAgentByJobFSMAction();
        }

        public override void Initialize() {
            if(!_agentIdToVisionModule.ContainsKey(currentAgent.id)) {
                _agentIdToVisionModule[currentAgent.id] = currentAgent.GetModule<VisionModule>();

                _agentIdToSearchedJob[currentAgent.id] = currentAgent.environment.GetJobByName(AccessData<string>(GetParametersSymbol(0)));

                _agentIdToAgentSet[currentAgent.id] = new AgentSet();
                // The predicate looks up the job through currentAgent at run time. The null check
                // keeps jobless agents out even when the job lookup yielded null.
                _agentIdToAgentSet[currentAgent.id].Where(x => x.job != null && x.job == _agentIdToSearchedJob[currentAgent.id]);
            }
        }

        public override void Evaluate() {
            // Without a vision module the output is set to null. Otherwise the set is refilled
            // from the module's nearby ids and distances, and its first entry is written.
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
