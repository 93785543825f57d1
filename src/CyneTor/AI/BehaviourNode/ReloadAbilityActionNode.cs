/*
 * Ends the cooldown of the ability named by parameter 1 on the target agent given by parameter 0,
 * doing all of its work in Complete.
 */
using UnityEngine;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using CyneTor.Helper;
using CyneTor.Type;

namespace CyneTor.AI.BehaviourNode
{
    public class ReloadAbilityActionNode : AbstractGenericActionNode<AbilityModule>
	{
        public override AbstractBehaviourNode Clone()
		{
			return new ReloadAbilityActionNode();
		}

		public override void Start()
		{
		}

		public override void Step()
		{
		}

		public override bool Complete()
		{
            Agent target = AccessData<Agent>(GetParametersSymbol(0));
            string abilityBtName = AccessData<string>(GetParametersSymbol(1));

            // A null target returns false without calling Fail or touching any module.
            if (target == null)
            {
                return false;
            }

            AbilityModule abilityModule;
            GetModuleFromAgent(target, out abilityModule);
            abilityModule.EndCooldown(abilityBtName);

            return true;
    }
    }
}
