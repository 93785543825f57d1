/*
 * Evaluate kills the running agent only when it has both a HealthModule and a WeaponModule,
 * deactivating the weapon before calling Kill. If either module is missing, nothing happens.
 */
using CyneTor.AiModule;
namespace CyneTor.AiScripts.FsmAction
{
    public class KillFSMAction : Fentanor.AI.Core.Msa.Module.FSM.AbstractFSMAction
    {
        public KillFSMAction() : base() { }

        public override Fentanor.AI.Core.Msa.Module.FSM.AbstractFSMAction Clone()
        {
            return new KillFSMAction();
        }

        public override void Evaluate()
        {
            HealthModule healthModule = currentAgent.GetModule<HealthModule>();
            WeaponModule weapon = currentAgent.GetModule<WeaponModule>();
            if (healthModule != null && weapon != null)
            {
                weapon.DeactivateWeapon();
                healthModule.Kill();
            }
        }
    }
}
