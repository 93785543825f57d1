/*
 * Moves the running agent away from a target agent until it is farther than a minimum distance.
 * Start caches the locomotion and navigation modules once per agent id. It also squares the
 * re-path delta (parameter 1) and the minimum distance (parameter 2) so that Step can compare
 * squared magnitudes; a minimum distance of 5, for example, is stored as 25. Each Step stops and
 * completes once the agent is out of range. Otherwise it picks a point 2 units directly away from
 * the target and re-paths only when that point has moved more than the delta from the last one.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using UnityEngine;


namespace CyneTor.AI.BehaviourNode {
    public class RunAwayActionNode : ActionBehaviourNode {
        private Dictionary<uint, LocomotionModule> _agentIdToLocomotion = new Dictionary<uint, LocomotionModule>();
        private Dictionary<uint, NavigationModule> _agentIdToNavigation = new Dictionary<uint, NavigationModule>();
        private Dictionary<uint, float> _agentIdToSqrDelta = new Dictionary<uint, float>();
        private Dictionary<uint, Vector3> _agentIdToLastRunAwayPos = new Dictionary<uint, Vector3>();
        private Dictionary<uint, Agent> _agentIdToCurrentTarget = new Dictionary<uint, Agent>();
        private Dictionary<uint, float> _agentIdToSqrMinDist = new Dictionary<uint, float>();
        private Dictionary<uint, bool> _agentIdToComplete = new Dictionary<uint, bool>();

        public RunAwayActionNode() : base() {
        }

        public override AbstractBehaviourNode Clone() {
            return new RunAwayActionNode();
        }

        public override void Start() {
            if (!_agentIdToLocomotion.ContainsKey(currentAgent.id)) {
                _agentIdToLocomotion[currentAgent.id] = currentAgent.GetModule<LocomotionModule>();
                _agentIdToNavigation[currentAgent.id] = currentAgent.GetModule<NavigationModule>();
            }
            _agentIdToComplete[currentAgent.id] = false;
            _agentIdToCurrentTarget[currentAgent.id] = null;
            _agentIdToSqrDelta[currentAgent.id] = Mathf.Pow(AccessData<float>(GetParametersSymbol(1)), 2);
            _agentIdToSqrMinDist[currentAgent.id] = Mathf.Pow(AccessData<float>(GetParametersSymbol(2)), 2);
        }

        public override void Step() {
            Agent target = AccessData<Agent>(GetParametersSymbol(0));
            // The stored target only marks the first Step of a run. Seeding the last flee point at
            // the target plus (10, 10, 10) makes the first computed point compare against a
            // distant position.
            if (_agentIdToCurrentTarget[currentAgent.id] == null) {
                _agentIdToCurrentTarget[currentAgent.id] = target;
                _agentIdToLastRunAwayPos[currentAgent.id] = target.actor.position + Vector3.one * 10;
            }

            // This is a squared distance, so it is compared with the squared minimum distance
            // stored in Start.
            float dist = Vector3.SqrMagnitude(currentAgent.actor.position - target.actor.position);
            if (dist > _agentIdToSqrMinDist[currentAgent.id]) {
                _agentIdToLocomotion[currentAgent.id].Stop();
                _agentIdToLastRunAwayPos[currentAgent.id] = target.actor.position;
                _agentIdToComplete[currentAgent.id] = true;
            }
            else {
                // For example, with the agent at (0, 0, 0) and the target at (1, 0, 0), the flee
                // point is (-2, 0, 0).
                Vector3 runAwayPos = currentAgent.actor.position - (target.actor.position - currentAgent.actor.position).normalized * 2;
                if (Vector3.SqrMagnitude(runAwayPos - _agentIdToLastRunAwayPos[currentAgent.id]) > _agentIdToSqrDelta[currentAgent.id]) {
                    // Navigation path-finding is preferred. Direct locomotion is used only when
                    // the agent has no navigation module.
                    if (_agentIdToNavigation[currentAgent.id] != null) {
                        _agentIdToNavigation[currentAgent.id].FindPathTo(runAwayPos, true);
                    }
                    else if (_agentIdToLocomotion[currentAgent.id] != null) {
                        _agentIdToLocomotion[currentAgent.id].MoveTo(runAwayPos);
                    }
                    _agentIdToLastRunAwayPos[currentAgent.id] = runAwayPos;
                }
            }
        }

        public override void Interrupt() {
            _agentIdToLocomotion[currentAgent.id].Stop();
        }

        public override bool Complete() {
            return _agentIdToComplete[currentAgent.id];
        }

        public override void Terminate() {
            // Clearing the stored target makes the next run's first Step reseed the last flee
            // point.
            _agentIdToCurrentTarget[currentAgent.id] = null;
        }
    }
}
