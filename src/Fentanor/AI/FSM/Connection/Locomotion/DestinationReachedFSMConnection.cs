/*
 * Reports whether the agent's locomotion module has signalled that its destination was reached
 * since the condition started. Initialize clears a per-agent score and subscribes to the module's
 * event. The handler raises the score to 1, Evaluate returns it, and Terminate unsubscribes.
 */
using Fentanor.AI.Core.Msa.Module.FSM;
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;

namespace Fentanor.AI.FSM.Connection.Locomotion {
	public class DestinationReachedFSMConnection : AbstractFSMConnection {

		public override AbstractFSMConnection Clone() {
			return new DestinationReachedFSMConnection();
		}

		public override void Initialize() {
			if (!_agentIdToLocomotion.ContainsKey(currentAgent.id)) _agentIdToLocomotion[currentAgent.id] = currentAgent.GetModule<LocomotionModule>();
			_agentIdToResult[currentAgent.id] = 0.0f;
			_agentIdToLocomotion[currentAgent.id].destinationReached.Bind(LocomotionDestinationReachedHandler);
		}

		private void LocomotionDestinationReachedHandler(LocomotionModule module) {
			// Keyed by the module owner's id rather than currentAgent, so the event updates the
			// right agent even if it fires outside an evaluation. The score stays 1 until the next
			// Initialize.
			_agentIdToResult[module.owner.id] = 1.0f;
		}

		public override float Evaluate() {
			return _agentIdToResult[currentAgent.id];
		}

		public override void Terminate() {
			if (_agentIdToLocomotion.ContainsKey(currentAgent.id) && _agentIdToLocomotion[currentAgent.id].destinationReached.HasCallback(LocomotionDestinationReachedHandler))
				_agentIdToLocomotion[currentAgent.id].destinationReached.Unbind(LocomotionDestinationReachedHandler);
		}

		private Dictionary<uint, LocomotionModule> _agentIdToLocomotion = new Dictionary<uint, LocomotionModule>();
		private Dictionary<uint, float> _agentIdToResult = new Dictionary<uint, float>();
	}
}
