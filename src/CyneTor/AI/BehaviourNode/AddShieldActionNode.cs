/*
 * Adds a shield to each target, sized as the combat base's amount times _modifier and credited to
 * the acting agent's id. For example, an amount of 50 with a modifier of 2 gives a shield of 100.
 */
using CyneTor.AiModule;

namespace CyneTor.AI.BehaviourNode
{
    public class AddShieldActionNode : AbstractCombatActionNode
    {
        public override Fentanor.AI.Core.Msa.Module.AbstractBehaviourNode Clone()
        {
            return new AddShieldActionNode();
        }

        protected override void ApplyToAgent(Fentanor.AI.Core.Msa.Agent agent, float deltaHealth)
        {
          deltaHealth *= this._modifier;
          this.GetModuleFromAgent(agent, out ShieldModule module);
          module.AddShield(this.currentAgent.id, deltaHealth);
        }
    }
}
