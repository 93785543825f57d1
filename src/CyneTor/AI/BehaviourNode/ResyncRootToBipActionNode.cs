using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using UnityEngine;

namespace CyneTor.AI.BehaviourNode
{
    /// <summary>
    /// Moves the agent horizontally onto its "_root/Bip" child so the root catches up with the
    /// animated body.
    /// </summary>
    public class ResyncRootToBipActionNode : AbstractGenericActionNode<LocomotionModule>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:ResyncRootToBipActionNode"/> class.
        /// </summary>
        public ResyncRootToBipActionNode() : base()
        {
        }

        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns></returns>
        public override AbstractBehaviourNode Clone()
        {
            return new ResyncRootToBipActionNode();
        }

        /// <summary>
        /// Updates the logic after the Step function has been called.
        /// </summary>
        public override bool Complete()
        {
            return true;
        }

        /// <summary>
        /// Starts and initializes the logic.
        /// </summary>
        public override void Start()
        {
            Agent agent = AccessData<Agent>(GetParametersSymbol(0));
            // Find returns null if the hierarchy lacks "_root/Bip", and the next use of bip would
            // then throw.
            Transform bip = agent.actor.transform.Find("_root/Bip");
            LocomotionModule module;

            GetModuleFromAgent(agent, out module);

            Vector3 vecModule = bip.localPosition;
            // Only the horizontal offset is applied, so the agent's height stays unchanged.
            // Example: actor at (5,0,5) with Bip local (0.3,1,-0.2) ends at (5.3,0,4.8).
            vecModule.y = 0;

            Vector3 newPos = module.actor.position;

            newPos += vecModule;

            // Both the actor's own position and its Transform are written so the two stay in
            // agreement.
            module.actor.position = newPos;
            module.actor.transform.position = newPos;
        }

        /// <summary>
        /// Updates the logic as long as Complete returns false.
        /// </summary>
        public override void Step()
        {
        }
    }
}
