/*
 * Condition that returns 1 while the agent's vision module reports the watched agent, taken from
 * the first parameter, as on sight.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;
using System.Collections.Generic;

namespace Fentanor.AI.FSM.Connection.Vision {
	public class SeeAgentFSMConnection : AbstractFSMConnection {

		public override AbstractFSMConnection Clone() {
			return new SeeAgentFSMConnection();
		}

		public override void Initialize() {
			// The vision module, possibly null, is cached once per agent id, but the watched agent
			// is re-read on every Initialize.
			if (!_agentIdToVision.ContainsKey(currentAgent.id)) _agentIdToVision[currentAgent.id] = currentAgent.GetModule<VisionModule>();
			_agentIdToWatchedAgent[currentAgent.id] = AccessData<Agent>(GetParametersSymbol(0));
		}

		public override float Evaluate() {
			// A missing vision module or an IsOnSight result of -1 gives 0.
			if (_agentIdToVision[currentAgent.id] != null && _agentIdToVision[currentAgent.id].IsOnSight(_agentIdToWatchedAgent[currentAgent.id]) != -1) {
				return 1.0f;
			}
			return 0.0f;
		}

		private Dictionary<uint, VisionModule> _agentIdToVision = new Dictionary<uint, VisionModule>();
		private Dictionary<uint, Agent> _agentIdToWatchedAgent = new Dictionary<uint, Agent>();
	}
}
