/*
 * Asks the environment of the agent in parameter 0 to remove it. Once that agent's removed event
 * fires, the node destroys the actor's GameObject. Start does all the work and Complete returns
 * true at once, so the node does not wait for removal or destruction.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Object = UnityEngine.Object;

namespace Fentanor.AI.BT.Action.Structure
{
    public class DestroyAgentActionNode : ActionBehaviourNode
    {
        #region Implementation of AbstractBehaviourNode

        /*
         * Parameters:
         *  - Agent to destoy
         *  
         * Outputs:
         *   - nothing
         */
        
        public override AbstractBehaviourNode Clone()
        {
            return new DestroyAgentActionNode();
        }

        #endregion

        #region Implementation of ActionBehaviourNode

        public override void Start()
        {
            Agent agentToRemove = AccessData<Agent>(GetParametersSymbol(0));
            // A null agent, or one with no environment, is skipped, and the node still succeeds.
            if (agentToRemove != null && agentToRemove.environment != null)
            {
                agentToRemove.environment.RemoveAgent(agentToRemove);
                agentToRemove.removed.Bind(AgentRemovedHandler);
            }
        }

        /// <summary>
        /// Checks both actor and its gameObject, so nothing is destroyed when either is already
        /// gone.
        /// </summary>
        private void AgentRemovedHandler(Agent agent)
        {
            if (agent.actor != null && agent.actor.gameObject != null)
            {
                Object.Destroy(agent.actor.gameObject);
            }
        }

        public override void Step()
        {
            // nothing to do
        }

        public override bool Complete()
        {
            return true;
        }

        #endregion
    }
}
