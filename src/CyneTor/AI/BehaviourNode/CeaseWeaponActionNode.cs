/*
 * Ceases a weapon instead of using it, and switches back to the previous smart object when the
 * tree interrupts or terminates the node.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;

namespace CyneTor.AI.BehaviourNode
{
    public class CeaseWeaponActionNode : UseWeaponActionNode
    {
        public override Fentanor.AI.Core.Msa.Module.AbstractBehaviourNode Clone()
        {
            return new CeaseWeaponActionNode();
        }

        protected override void UpdateWeapon(SmartObjectModule smartObjectModule, SmartObject currentWeaponSo, SmartObject weaponSo)
        {
            // Nothing happens unless the requested weapon is the one currently in use. The ceased
            // weapon is then recorded under the acting agent's id for SwitchBackToPrevious.
            if (currentWeaponSo.id != weaponSo.id)
                return;
            smartObjectModule.Cease(weaponSo);
            this.agentIdToPreviousSmartObject[this.currentAgent.id] = currentWeaponSo;
        }

        public override void Interrupt()
        {
            SwitchBackToPrevious();
        }

        public override void Terminate()
        {
            SwitchBackToPrevious();
        }
    }
}
