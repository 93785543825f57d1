/*
 * Two waypoint conditions driven by the agent's locomotion module. Initialize resets per-agent
 * state and subscribes to waypointChanged, the handler updates that state on each waypoint change,
 * Evaluate only reads it, and Terminate unsubscribes. One tracks whether the latest waypoint
 * carries a given tag; the other counts waypoint changes against a limit. State lives in maps
 * keyed by agent id, and the handlers key by the module owner's id.
 */
using Fentanor.AI.Core.Msa.Module.FSM;
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using UnityEngine;
using Fentanor.AI.Core.Msa.Module;

namespace Fentanor.AI.FSM.Connection.Navigation {
	public class HasWaypointTagFSMConnection : AbstractFSMConnection {

		public override AbstractFSMConnection Clone() {
			return new HasWaypointTagFSMConnection();
		}

		public override void Initialize() {
			if (!_agentIdToLocomotion.ContainsKey(currentAgent.id)) _agentIdToLocomotion[currentAgent.id] = currentAgent.GetModule<LocomotionModule>();
			_agentIdToScore[currentAgent.id] = 0.0f;
			// The tag is read once here, so later changes to the parameter have no effect until
			// the next Initialize.
			_agentIdToTag[currentAgent.id] = AccessData<string>(GetParametersSymbol(0));
			_agentIdToLocomotion[currentAgent.id].waypointChanged.Bind(WaypointChangedHandler);
		}

		public override float Evaluate() {
			return _agentIdToScore[currentAgent.id];
		}

		private void WaypointChangedHandler(LocomotionModule locomotion, Collection.GraphNode<Vector3> graphNode) {
			// Ordinal, case-sensitive match against the newest waypoint only. Moving on to a node
			// with another tag drops the score back to 0.
			if (string.CompareOrdinal(graphNode.Tag, _agentIdToTag[locomotion.owner.id]) == 0)
				_agentIdToScore[locomotion.owner.id] = 1.0f;
			else
				_agentIdToScore[locomotion.owner.id] = 0.0f;
		}

		public override void Terminate() {
			_agentIdToLocomotion[currentAgent.id].waypointChanged.Unbind(WaypointChangedHandler);
		}

		private Dictionary<uint, LocomotionModule> _agentIdToLocomotion = new Dictionary<uint, LocomotionModule>();
		private Dictionary<uint, float> _agentIdToScore = new Dictionary<uint, float>();
		private Dictionary<uint, string> _agentIdToTag = new Dictionary<uint, string>();
	}

	public class CountWaypointFSMConnection : AbstractFSMConnection {

		public override AbstractFSMConnection Clone() {
			return new CountWaypointFSMConnection();
		}

		public override void Initialize() {
			if (!_agentIdToLocomotion.ContainsKey(currentAgent.id)) _agentIdToLocomotion[currentAgent.id] = currentAgent.GetModule<LocomotionModule>();
			_agentIdToCount[currentAgent.id] = 0;
			_agentIdToMaxCount[currentAgent.id] = AccessData<int>(GetParametersSymbol(0));
			_agentIdToLocomotion[currentAgent.id].waypointChanged.Bind(WaypointChangedHandler);
		}

		public override float Evaluate() {
			// Example: a limit of 3 returns 0 after two changes and 1 from the third on. A limit
			// of 0 or less returns 1 at once.
			return _agentIdToCount[currentAgent.id] >= _agentIdToMaxCount[currentAgent.id] ? 1 : 0;
		}

		private void WaypointChangedHandler(LocomotionModule locomotion, Collection.GraphNode<Vector3> graphNode) {
			_agentIdToCount[locomotion.owner.id]++;
		}

		public override void Terminate() {
			_agentIdToLocomotion[currentAgent.id].waypointChanged.Unbind(WaypointChangedHandler);
		}

		private Dictionary<uint, LocomotionModule> _agentIdToLocomotion = new Dictionary<uint, LocomotionModule>();
		private Dictionary<uint, int> _agentIdToCount = new Dictionary<uint, int>();
		private Dictionary<uint, int> _agentIdToMaxCount = new Dictionary<uint, int>();
	}
}
