/*
 * Three actions that pick an opponent of the current agent and write it to output 0, or null when
 * none qualifies. Two of them read the team's opponent list directly and choose either by nearest
 * position or at random. The third asks the agent's VisionModule for nearby agents and keeps
 * per-agent caches built in Initialize, so its Evaluate needs Initialize to have run for the same
 * agent first.
 */
using UnityEngine;
using System.Collections.Generic;

using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.AI.Core.Msa.Module;

namespace Fentanor.AI.FSM.Action.Data {

    public class PickClosestEnemyFSMAction : AbstractFSMAction {

        public override AbstractFSMAction Clone() {
            return new PickClosestEnemyFSMAction();
        }

        public override void Evaluate() {
            Team team = currentAgent.team;
            List<Agent> opponents = team.GetOpponents();

            float minDist = float.PositiveInfinity;
            Agent closestAgent = null;
            for(int i = 0; i < opponents.Count; i++) {
                // Squared distance keeps the same ordering as real distance without a square root;
                // distances 3 and 4 compare as 9 and 16. The strict < keeps the earlier opponent
                // on ties, and an empty list leaves the output null.
                float dist = Vector3.SqrMagnitude(currentAgent.actor.position - opponents[i].actor.position);
                if(dist < minDist) {
                    minDist = dist;
                    closestAgent = opponents[i];
                }
            }

            UpdateData<Agent>(GetOutputSymbol(0), closestAgent);
        }
    }

    public class PickRandomEnemyFSMAction : AbstractFSMAction {

        public override AbstractFSMAction Clone() {
            return new PickRandomEnemyFSMAction();
        }

        public override void Evaluate() {
            Team team = currentAgent.team;
            List<Agent> opponents = team.GetOpponents();

            // Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
            // Count-1.
            if(opponents.Count > 0) UpdateData<Agent>(GetOutputSymbol(0), opponents[Random.Range(0, opponents.Count)]);
            else UpdateData<Agent>(GetOutputSymbol(0), null);
        }
    }

    public class PickVisibleEnemyFSMAction : AbstractFSMAction {

        private Dictionary<uint, VisionModule> _agentIdToVisionModule = new Dictionary<uint, VisionModule>();
        private Dictionary<uint, AgentSet> _agentIdToAgentSet = new Dictionary<uint, AgentSet>();

        public override AbstractFSMAction Clone() {
            return new PickVisibleEnemyFSMAction();
        }

        public override void Initialize() {
            if(!_agentIdToVisionModule.ContainsKey(currentAgent.id)) {
                _agentIdToVisionModule[currentAgent.id] = currentAgent.GetModule<VisionModule>();

                _agentIdToAgentSet[currentAgent.id] = new AgentSet();
                // The predicate reads currentAgent when it runs, not when it is created, and
                // excludes agents on that agent's team.
                _agentIdToAgentSet[currentAgent.id].Where(x => x.team != currentAgent.team);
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
