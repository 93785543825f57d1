/*
 * Removes an agent from environment 0 and destroys its GameObject once removal completes. The
 * agent is taken from the event directly, from the event's controller, or from the controller on
 * the event's GameObject. If that controller has not created its agent yet, removal waits until
 * agentCreated fires.
 */
using Fentanor.AI.Controller;
using CyneTor.Event;
using CyneTor.Model;
using UnityEngine;
using Fentanor.AI.Core.Msa;

namespace CyneTor.Controller {
    public class DestroyAgentController : Valmetec.Controller.AbstractController {

        private Environment _environment;

        public DestroyAgentController() {
        }

        public override void CreationComplete() {
            _environment = EnvironmentManager.instance.GetEnvironment(0);
        }

        public override void Execute() {
            AgentEvent agentEvent = GetEvent<AgentEvent>();

            if (agentEvent.targetAgent != null) {
                AgentToDestroyIsCreatedHandler(agentEvent.targetAgent);
            } else {
                // With neither an agent nor a controller on the event, the event's GameObject must
                // carry an AgentController.
                if (agentEvent.targetAgentController == null) {
                    agentEvent.targetAgentController = agentEvent.targetAgentGameObject.GetComponent<AgentController>();
                }

                if (agentEvent.targetAgentController.agent != null) {
                    AgentToDestroyIsCreatedHandler(agentEvent.targetAgentController.agent);
                } else {
                    agentEvent.targetAgentController.agentCreated.Bind(AgentToDestroyIsCreatedHandler);
                }
            }

        }

        private void AgentToDestroyIsCreatedHandler(Agent agent) {
            // The removed handler is bound before RemoveAgent, so it is already in place if
            // removal signals immediately.
            agent.removed.Bind(AgentToDestroyIsRemovedHandler);
            _environment.RemoveAgent(agent);
        }

        private void AgentToDestroyIsRemovedHandler(Agent agent) {
            GameObject.Destroy(agent.actor.gameObject);
        }

        public override void Reset() {
        }
    }
}
