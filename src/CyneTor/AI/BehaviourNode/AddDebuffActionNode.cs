/*
 * Turns the buff node into a debuff by negating the flat and percent values before the shared
 * add-or-edit logic runs. Removal on interrupt or terminate still goes through the base Clean.
 */
using Fentanor.AI.Core.Msa;
using CyneTor.AiModule;
using CyneTor.SymbolEnum;

namespace CyneTor.AI.BehaviourNode
{
    public class AddDebuffActionNode : AddBuffActionNode
    {
        public override Fentanor.AI.Core.Msa.Module.AbstractBehaviourNode Clone()
        {
            return new AddDebuffActionNode();
        }

        protected override void AddBuffToAgent(Agent agent, int buffId, int statIndex, float statFlatValue, float statPercentValue, float duration, bool isRemovable, bool isDuplicable)
        {
            // Example: a flat value of 10 and a percent of 0.2 arrive as -10 and -0.2.
            base.AddBuffToAgent(agent, buffId, statIndex, -statFlatValue, -statPercentValue, duration, isRemovable, isDuplicable);
        }

        public override void Interrupt()
        {
            base.Interrupt();
        }

        public override void Terminate()
        {
            base.Terminate();
        }
    }
}
