using UnityEngine;

using Fentanor.AI.Core.Msa;

namespace Fentanor.AI.Controller
{
    /// <summary>
    /// PostAgentCreationController is the simplest way to add a PostInitializationComponent
    /// that handles the AgentController. It is designed for registering post named AI actions.
    /// It do it in a safe manner and can destroy itself after invocation (avoid multiples
    /// calls if it was to persists (as a memory leak for example)).
    /// </summary>
    public class PostAgentCreationController : MonoBehaviour
    {
        public bool destroyAfterInitialization = true;

        protected AgentController _agentController = null;

        private bool _signalTriggered = false;

        public void Start()
        {
            // Without an AgentController there is nothing to initialize, so the component ends at
            // once.
            _agentController = GetComponent<AgentController>();
            if (_agentController == null)
            {
                Terminate();
                return;
            }

            // If the agent already exists it is handled now. Otherwise this waits for the
            // agentCreated signal.
            if (_agentController.agent != null) PostInitializationWrap(_agentController.agent);
            else
            {
                // Records the binding so the wrapper unbinds only when it actually bound.
                _signalTriggered = true;
                _agentController.agentCreated.Bind(PostInitializationWrap);
            }
        }

        private void PostInitializationWrap(Agent agent)
        {
            // Unbinds before running, so the signal cannot invoke this again.
            if (_signalTriggered) _agentController.agentCreated.Unbind(PostInitializationWrap);
            PostInitialization(agent);
            Terminate();
        }

        public void Update()
        {
            // UpdateAgent only runs once an agent exists. Per-frame calls need
            // destroyAfterInitialization set to false.
            if (_agentController != null && _agentController.agent != null) UpdateAgent(_agentController.agent);
        }

        public virtual void PostInitialization(Agent agent)
        {

        }

        public virtual void UpdateAgent(Agent agent)
        {

        }

        private void Terminate()
        {
            // Removes only this component, not its game object.
            if (destroyAfterInitialization) Destroy(this);
        }
    }
}
