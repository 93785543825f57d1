/*
 * Condition that returns 1 when any agent in the current agent's vision near lists belongs to the
 * team named in the first parameter. It mirrors the job-based sight condition, with Team in place
 * of Job.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;
using System.Collections.Generic;

namespace Fentanor.AI.FSM.Connection.Vision {
	public class SeeAgentOfTeamFSMConnection : AbstractFSMConnection {

		public override AbstractFSMConnection Clone() {
			return new SeeAgentOfTeamFSMConnection();
		}

		public override void Initialize() {
			// The team lookup, vision module and filtered set are created once per agent id, on
			// the first Initialize.
			if (!_agentIdToVision.ContainsKey(currentAgent.id)) {
				_agentIdToWatchedTeam[currentAgent.id] = currentAgent.environment.GetTeamByName(AccessData<string>(GetParametersSymbol(0)));
				_agentIdToVision[currentAgent.id] = currentAgent.GetModule<VisionModule>();
				_agentIdToAgentSet[currentAgent.id] = new AgentSet();
				_agentIdToAgentSet[currentAgent.id].Where(x => { return x.team != null && x.team == _agentIdToWatchedTeam[currentAgent.id]; });
			}
		}

		public override float Evaluate() {
			if (_agentIdToVision[currentAgent.id] == null) return 0.0f;
			// Each evaluation passes the vision module's current near-agent ids and distances to
			// the set, and a positive Count gives 1.
			_agentIdToAgentSet[currentAgent.id].SetNearAgentList(this.currentAgent.environment, _agentIdToVision[currentAgent.id].nearAgentsId, _agentIdToVision[currentAgent.id].nearAgentsDistance);
			if (_agentIdToAgentSet[currentAgent.id].Count > 0) {
				return 1.0f;
			}
			return 0.0f;
		}

		private Dictionary<uint, VisionModule> _agentIdToVision = new Dictionary<uint, VisionModule>();
		private Dictionary<uint, Team> _agentIdToWatchedTeam = new Dictionary<uint, Team>();
		private Dictionary<uint, AgentSet> _agentIdToAgentSet = new Dictionary<uint, AgentSet>();
	}
}
