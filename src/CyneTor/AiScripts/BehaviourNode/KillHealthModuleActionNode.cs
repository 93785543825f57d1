/*
 * Kills the current agent on Complete. It deactivates the agent's weapon first, then calls Kill on
 * its HealthModule, and returns true.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.AiModule;
using CyneTor.AI.BehaviourNode;

namespace CyneTor.AiScripts.BehaviourNode
{
    public class KillHealthModuleActionNode : AbstractGenericActionNode<HealthModule, WeaponModule>
    {
        public KillHealthModuleActionNode() { }

        public override AbstractBehaviourNode Clone()
        {
            return new KillHealthModuleActionNode();
        }

        //-----------------------------------------------------------------------

        public override void Start()
        {
        }

        //-----------------------------------------------------------------------

        public override void Step()
        {
        }

        //-----------------------------------------------------------------------

        public override bool Complete()
        {
            HealthModule healthModule;
            GetModuleFromAgent(currentAgent, out healthModule);

            WeaponModule weaponModule;
            GetModuleFromAgent(currentAgent, out weaponModule);

            // The weapon is turned off before the death is applied.
            weaponModule.DeactivateWeapon();
            healthModule.Kill();
            return true;
        }
    }
}
