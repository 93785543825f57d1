using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using UnityEngine;

namespace CyneTor.AI.BehaviourNode
{
    /// <summary>
    /// Computes a ground point on the segment between two agents and writes it to output 0. Start
    /// does all the work, so the node finishes in one pass.
    /// </summary>
    public class FindGroundPositionBetweenTwoAgentActionNode : ActionBehaviourNode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CyneTor.AI.BehaviourNode.FindGroundPositionBetweenTwoAgentActionNode"/>
        /// class.
        /// </summary>
        public FindGroundPositionBetweenTwoAgentActionNode() : base()
        {
        }
        
        /// <summary>
        /// Clone this instance.
        /// </summary>
        public override AbstractBehaviourNode Clone()
        {
            return new FindGroundPositionBetweenTwoAgentActionNode();
        }
        
        /// <summary>
        /// Starts and initializes the logic.
        /// </summary>
        public override void Start()
        {
            Vector3 firstAgentGroundPosition = AccessData<Agent>(GetParametersSymbol(0)).actor.gameObject.transform.position;
            Vector3 secondAgentGroundPosition = AccessData<Agent>(GetParametersSymbol(1)).actor.gameObject.transform.position;
            // Not clamped: 0 gives the first agent, 1 the second, above 1 lands past the second
            // and below 0 behind the first.
            float percentageDist = AccessData<float>(GetParametersSymbol(2));

            // Heights are dropped before the direction is taken, so the result always has y = 0.
            firstAgentGroundPosition.y = 0.0f;
            secondAgentGroundPosition.y = 0.0f;

            Vector3 fAgentToSAgent = (secondAgentGroundPosition - firstAgentGroundPosition);
            // Example: first (0,0,0), second (10,0,0), 0.3 gives (3,0,0). If the agents coincide,
            // Vector3.Normalize returns zero, so the result is the first agent's ground position.
            Vector3 newTeleportPosition = (fAgentToSAgent.magnitude * percentageDist) * Vector3.Normalize(secondAgentGroundPosition - firstAgentGroundPosition) + firstAgentGroundPosition;
            
            UpdateData<Vector3>(GetOutputSymbol(0), newTeleportPosition);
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
            return true;
        }
    }
}
