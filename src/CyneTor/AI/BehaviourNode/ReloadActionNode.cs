/*
 * Starts a reload of the current agent's weapon in Start and writes the returned reload time,
 * minus one, to output 0. Parameter 0 enables a critical roll for the next magazine, on the same
 * conditions as ForceReloadActionNode. A reload already in progress is interrupted before the new
 * one starts. Interrupt, bound in Start, stops the reload if the tree interrupts the node.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;

namespace CyneTor.AI.BehaviourNode
{
    public class ReloadActionNode : AbstractGenericActionNode<WeaponModule, StatModule>
    {
        public ReloadActionNode() {}

        //-----------------------------------------------------------------------

        public override AbstractBehaviourNode Clone()
        {
            return new ReloadActionNode();
        }

        //-----------------------------------------------------------------------

        public override void Start()
        {
            // Without this binding, an interrupted node would leave the weapon reloading.
            BindTreeInteruption();

            WeaponModule weaponModule;
            GetModuleFromAgent(currentAgent, out weaponModule);

            StatModule statModule;
            GetModuleFromAgent(currentAgent, out statModule);

            bool parameterCritique = AccessData<bool>(GetParametersSymbol(0));

            weaponModule.isNextMagazineCritical = parameterCritique && statModule.RollCritical() && weaponModule.criticalCooldownLeft <= 0;
            // Cancelling first means Reload is never called while a reload is already running.
            if (weaponModule.isReloading)
            {
                weaponModule.InteruptReload();
            }
            // Example: a Reload returning 2.5 writes 1.5 to the output.
            float weaponReloadTime = weaponModule.Reload() - 1;
            // Update output: temps de reload (-1s, le temps de reload d'avant)
            UpdateData(GetOutputSymbol(0), weaponReloadTime);
        }

        //-----------------------------------------------------------------------

        public override void Step()
        {
            // Nothing
        }

        //-----------------------------------------------------------------------

        public override bool Complete()
        {
            return true;
        }

        //-----------------------------------------------------------------------

        public override void Interrupt()
        {
            WeaponModule weaponModule;
            GetModuleFromAgent(currentAgent, out weaponModule);
            // Returns without doing anything when no WeaponModule was found.
            if (weaponModule == null)
                return;
            weaponModule.InteruptReload();
        }
    }

}
