using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using UnityEngine;

namespace CyneTor.AI.BehaviourNode
{
    /// <summary>
    /// Asks the locomotion module of the agent in parameter 0 (default: the running agent) to face
    /// the target in parameter 1. The node completes when that module reports the turn is done.
    /// </summary>
    public class LookAtActionNode : AbstractGenericActionNode<LocomotionModule>
    {
        /// <summary>
        /// The dictionary of agent identifier to look at completeness.
        /// </summary>
        private Dictionary<uint, bool> _agentIdToLookAtComplete = new Dictionary<uint, bool>();

        /// <summary>
        /// The dictionary of current agent to target agent.
        /// </summary>
        private Dictionary<uint, uint> _currentAgentToTargetAgent = new Dictionary<uint, uint>();

        /// <summary>
        /// Initializes a new instance of the <see cref="T:CyneTor.AI.BehaviourNode.LookAtActionNode"/> class.
        /// </summary>
        public LookAtActionNode() : base()
        {
        }

        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns></returns>
        public override AbstractBehaviourNode Clone()
        {
            return new LookAtActionNode();
        }

        /// <summary>
        /// Start and initializes the logic.
        /// </summary>
        public override void Start()
        {
            Agent targetAgent = currentAgent;

            if (HasData<Agent>(GetParametersSymbol(0)))
            {
                targetAgent = AccessData<Agent>(GetParametersSymbol(0));
            }

            _currentAgentToTargetAgent[_currentAgent.id] = targetAgent.id;

            LocomotionModule module = null;

            GetModuleFromAgent(targetAgent, out module);
            // Binding only when not yet bound keeps one callback per module. The flag is reset
            // only then, so a turn already in progress keeps its pending state.
            if (!module.lookedAt.HasCallback(OnLookAtComplete))
            {
                _agentIdToLookAtComplete[targetAgent.id] = false;
                module.lookedAt.Bind(OnLookAtComplete);
            }

            // Target types are tried as Agent, then SmartObject, then Vector3. The first one
            // present wins.
            if (HasData<Agent>(GetParametersSymbol(1)))
            {
                module.LookAt(AccessData<Agent>(GetParametersSymbol(1)));
            }
            else if (HasData<SmartObject>(GetParametersSymbol(1)))
            {
                module.LookAt(AccessData<SmartObject>(GetParametersSymbol(1)).position);
            }
            else if (HasData<Vector3>(GetParametersSymbol(1)))
            {
                module.LookAt(AccessData<Vector3>(GetParametersSymbol(1)));
            }
        }

        /// <summary>
        /// Updates the logic as long as Complete returns false.
        /// </summary>
        public override void Step()
        {
        }

        /// <summary>
        /// Updates the logic after the Step function has been called.
        /// </summary>
        public override bool Complete()
        {
            // Stays false until OnLookAtComplete fires for the turning agent.
            return _agentIdToLookAtComplete[_currentAgentToTargetAgent[_currentAgent.id]];
        }

        /// <summary>
        /// Called when the target agent's module has completed the orientation.
        /// </summary>
        /// <param name="module">The module.</param>
        private void OnLookAtComplete(LocomotionModule module)
        {
            // The callback removes itself, so the next Start binds it again and resets the flag to
            // false.
            module.lookedAt.Unbind(OnLookAtComplete);
            _agentIdToLookAtComplete[module.owner.id] = true;
        }
    }
}
