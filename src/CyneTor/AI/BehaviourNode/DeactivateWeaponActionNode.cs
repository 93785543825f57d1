/*
 * Switches the agent's WeaponModule off when the node steps, then reports completion at once; if
 * the tree interrupts or terminates the node, the weapon is switched back on so it is not left
 * deactivated.
 */
using Fentanor.AI.Core.Msa.Module;

namespace CyneTor.AI.BehaviourNode
{
    public class DeactivateWeaponActionNode : ActionBehaviourNode
    {
        public DeactivateWeaponActionNode()
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new DeactivateWeaponActionNode();
        }

        public override void Start()
        {
            BindTreeInteruption(currentAgent);
            BindTreeTerminate(currentAgent);
        }
        
        public override void Step()
        {
            currentAgent.GetModule<CyneTor.AiModule.WeaponModule>().DeactivateWeapon();
        }
        
        /// <summary>
        /// Interrupt and Terminate both undo Step in the same way.
        /// </summary>
        public override void Interrupt()
        {
            currentAgent.GetModule<CyneTor.AiModule.WeaponModule>().ReactivateWeapon();
        }
        
        public override void Terminate()
        {
            currentAgent.GetModule<CyneTor.AiModule.WeaponModule>().ReactivateWeapon();
        }
        
        public override bool Complete()
        {
            return true;
        }
    }
}
