/*
 * A condition on the current agent's weapon. It fails while the magazine still holds rounds and
 * succeeds otherwise. Complete returns true in both cases.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;

namespace CyneTor.AI.BehaviourNode
{
    public class IsMagazineEmptyActionNode : AbstractGenericActionNode<WeaponModule>
    {
        public IsMagazineEmptyActionNode() {}

        public override AbstractBehaviourNode Clone()
        {
            return new IsMagazineEmptyActionNode();
        }

        public override bool Complete()
        {
            WeaponModule weaponModule;
            GetModuleFromAgent(currentAgent, out weaponModule);
            // Only a count above zero fails the check, so zero or a negative count counts as
            // empty.
            if (weaponModule.currentMagazineSize > 0)
            {
                Fail();
            }
            return true;
        }

        public override void Start()
        {
            
        }

        public override void Step()
        {
            
        }
    }

}
