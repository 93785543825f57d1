/*
 * A variant of AbstractHealthChangeActionNode whose clones carry the HEAL damage type.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.Enum;
using CyneTor.AiModule;

namespace CyneTor.AI.BehaviourNode
{
    public class HealActionNode : AbstractHealthChangeActionNode
    {
        public HealActionNode() {}

        public override AbstractBehaviourNode Clone()
        {
            // Only instances made through Clone get HEAL. The parameterless constructor does not
            // set _damageType.
            return new HealActionNode() { _damageType = DamageTypeEnum.HEAL };
        }

    }
}
