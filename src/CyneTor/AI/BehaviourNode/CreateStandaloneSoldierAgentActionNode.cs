/*
 * Spawns a standalone soldier from a prefab path and completes once the spawned agent has joined
 * an environment. Start reads the prefab path from parameter 0, the team from parameter 1, and the
 * position from parameter 2 as a Vector3, an Agent or a SmartObject, falling back to the origin.
 * It spawns through InstantiateSandboxSoldierHelper and stores the resulting AgentController. Step
 * polls that controller until its agent exists and has an environment, then sets the flag that
 * Complete returns.
 */
using System.Collections.Generic;
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.Collection;
using Valmetec;
using CyneTor.Helper;
using CyneTor.Type;
using UnityEngine;

namespace CyneTor.AI.BehaviourNode {
    public class CreateStandaloneSoldierAgentActionNode : ActionBehaviourNode {
        /// <summary>
        /// Loaded on the first Start and reused by every later spawn from this node instance.
        /// </summary>
        Dictionary<int, WeaponFxConfig> _weaponFxConfigs;

        /// <summary>
        /// Per-agent state is keyed by the running agent's id, so one node instance can serve
        /// several agents without mixing up their spawns.
        /// </summary>
        private Dictionary<uint, bool> _agentToComplete = new Dictionary<uint, bool>();

        private Dictionary<uint, AgentController> _agentIdToAgentController = new Dictionary<uint, AgentController>();
        private Dictionary<string, SoldierConfig> _resourcePathToSoldierConfig = new Dictionary<string, SoldierConfig>();

        public CreateStandaloneSoldierAgentActionNode() : base() {
        }

        public override AbstractBehaviourNode Clone() {
            return new CreateStandaloneSoldierAgentActionNode();
        }

        public override void Start() {
            _agentIdToAgentController[currentAgent.id] = null;
            _agentToComplete[currentAgent.id] = false;

            string team = AccessData<string>(GetParametersSymbol(1));
            string resourcePath = AccessData<string>(GetParametersSymbol(0));

            Vector3 position = new Vector3();
            if (HasData<Vector3>(GetParametersSymbol(2))) {
                position = AccessData<Vector3>(GetParametersSymbol(2));
            } else if (HasData<Agent>(GetParametersSymbol(2))) {
                position = AccessData<Agent>(GetParametersSymbol(2)).actor.position;
            } else if (HasData<SmartObject>(GetParametersSymbol(2))) {
                position = AccessData<SmartObject>(GetParametersSymbol(2)).position;
            }

            // Soldier configs are cached by prefab path, so each path is resolved only once per
            // node instance.
            if (!_resourcePathToSoldierConfig.ContainsKey(resourcePath)) {
                _resourcePathToSoldierConfig[resourcePath] = InstantiateSandboxSoldierHelper.GetSoldierConfigFromPrefabPath(resourcePath);
            }
            
            if (_weaponFxConfigs == null) {
                _weaponFxConfigs = InstantiateSandboxSoldierHelper.GetWeaponFxConfig();
            }

            GameObject standaloneSoldierGo = InstantiateSandboxSoldierHelper.Spawn(_resourcePathToSoldierConfig[resourcePath],team,position,_weaponFxConfigs, 6,2,0,true);
            _agentIdToAgentController[currentAgent.id] = standaloneSoldierGo.GetComponent<AgentController>();
        }

        public override void Step() {
            if (_agentIdToAgentController[currentAgent.id] != null && _agentIdToAgentController[currentAgent.id].agent != null &&
                _agentIdToAgentController[currentAgent.id].agent.environment != null) {
                Agent sourceAgent = _agentIdToAgentController[currentAgent.id].agent;
                // The output is written only when it already holds an Agent.
                if (HasData<Agent>(GetOutputSymbol(0))) {
                    UpdateData<Agent>(GetOutputSymbol(0), sourceAgent);
                }

                _agentToComplete[currentAgent.id] = true;
            }
        }

        public override bool Complete() {
            return _agentToComplete[currentAgent.id];
        }
    }
}
