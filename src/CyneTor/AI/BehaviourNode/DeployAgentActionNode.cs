/*
 * Instantiates a prefab from a Resources path at a position and ties the new agent to the
 * deploying agent. The new agent is removed again if the tree interrupts or terminates the node.
 * Start hands the post-creation controller a StatModule built from the deployer's, the deployer as
 * parent and, optionally, the deployer's team, then records the AgentController under the
 * deployer's id. Complete returns false until that controller's agent exists and has an
 * environment. It then writes the agent to output 0 when that output exists, and Interrupt and
 * Terminate both go through DestroyAgent.
 */
using System.Collections.Generic;
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.Collection;
using CyneTor.AI.PostInitController;
using CyneTor.AiModule;
using UnityEngine;

namespace CyneTor.AI.BehaviourNode {
    public class DeployAgentActionNode : AbstractGenericActionNode<FamilyModule, StatModule, TargetModule> {
        private Dictionary<uint, AgentController> _agentIdToAgentController = new Dictionary<uint, AgentController>();

        public DeployAgentActionNode() : base() {
        }

        public override AbstractBehaviourNode Clone() {
            return new DeployAgentActionNode();
        }

        public override void Start() {
            BindTreeInteruption(null);
            BindTreeTerminate(null);

            string resourcePath = AccessData<string>(GetParametersSymbol(0));

            // Parameter 2 is checked as a Vector3, then an Agent's actor, then a SmartObject. If
            // it holds none of these, the position stays at the origin.
            Vector3 position = new Vector3();
            if (HasData<Vector3>(GetParametersSymbol(2))) {
                position = AccessData<Vector3>(GetParametersSymbol(2));
            } else if (HasData<Agent>(GetParametersSymbol(2))) {
                position = AccessData<Agent>(GetParametersSymbol(2)).actor.position;
            } else if (HasData<SmartObject>(GetParametersSymbol(2))) {
                position = AccessData<SmartObject>(GetParametersSymbol(2)).position;
            }


            GameObject deployAgentResources = Resources.Load<GameObject>(resourcePath);

            GameObject _deployedAgentGo =
                Object.Instantiate(deployAgentResources, position, Quaternion.identity);

            AgentController agentController = _deployedAgentGo.GetComponent<AgentController>();

            DeployedAgentPostAgentCreationController postController =
                _deployedAgentGo.GetComponent<DeployedAgentPostAgentCreationController>();

            // The team is copied only when parameter 1 holds true. Otherwise the post controller
            // keeps whatever team it already has.
            if (HasData<bool>(GetParametersSymbol(1)) && AccessData<bool>(GetParametersSymbol(1))) {
                postController.team = currentAgent.team;
            }

            StatModule statModule;
            GetModuleFromAgent(currentAgent, out statModule);

            postController.statModule = new StatModule(statModule);
            postController.parent = currentAgent;
            // Keyed by the deploying agent's id, so the same node instance can track one
            // deployment per agent.
            _agentIdToAgentController[currentAgent.id] = agentController;
        }
        
        public override void Step(){}

        public override bool Complete() {

            if (_agentIdToAgentController[currentAgent.id] != null && _agentIdToAgentController[currentAgent.id].agent != null &&
                _agentIdToAgentController[currentAgent.id].agent.environment != null) {
                Agent sourceAgent = _agentIdToAgentController[currentAgent.id].agent;
                if (OutputExist(0)) {
                    UpdateData<Agent>(GetOutputSymbol(0), sourceAgent);
                }

                return true;
            }
                
            return false;
        }

        public override void Interrupt() {
            DestroyAgent();
        }

        public override void Terminate() {
            DestroyAgent();
        }

        private void DestroyAgent() {
            if (_agentIdToAgentController[currentAgent.id] != null && _agentIdToAgentController[currentAgent.id].agent != null &&
                _agentIdToAgentController[currentAgent.id].agent.environment != null
            ) {
                // The handler is bound before RemoveAgent is called, so it is already listening if
                // removal raises the removed event, and it then destroys the GameObject. If the
                // agent never joined an environment, nothing is removed or destroyed.
                _agentIdToAgentController[currentAgent.id].agent.removed.Bind(AgentToDestroyIsRemovedHandler);
                _agentIdToAgentController[currentAgent.id].agent.environment.RemoveAgent(_agentIdToAgentController[currentAgent.id].agent);
            }
        }

        private void AgentToDestroyIsRemovedHandler(Agent agent) {
            Object.Destroy(agent.actor.gameObject);
        }
    }
}
