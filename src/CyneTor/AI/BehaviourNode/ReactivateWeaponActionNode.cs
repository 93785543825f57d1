/*
 * Switches the agent's WeaponModule back on when the node steps, then completes at once.
 */
using Fentanor.AI.Core.Msa.Module;

namespace CyneTor.AI.BehaviourNode
{
    public class ReactivateWeaponActionNode : ActionBehaviourNode
    {
        public ReactivateWeaponActionNode()
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new ReactivateWeaponActionNode();
        }

        /// <summary>
        /// Nothing is bound here, so unlike the deactivating node there is no undo on interrupt or
        /// terminate.
        /// </summary>
        public override void Start()
        {
        }
        
        public override void Step()
        {
            currentAgent.GetModule<CyneTor.AiModule.WeaponModule>().ReactivateWeapon();
        }
        
        public override bool Complete()
        {
            return true;
        }
    }
}
