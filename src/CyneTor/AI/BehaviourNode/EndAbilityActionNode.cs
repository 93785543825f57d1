/*
 * Restarts the cooldown of the ability named by parameter 0 on the current agent as soon as the
 * node starts, then reports completion on its first check.
 */
using UnityEngine;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using CyneTor.Type;

namespace CyneTor.AI.BehaviourNode
{
    public class EndAbilityActionNode : AbstractGenericActionNode<AbilityModule>
	{
		public override AbstractBehaviourNode Clone()
		{
			return new EndAbilityActionNode();
		}

        public override void Start()
        {
            AbilityModule abilityModule;
            GetModuleFromAgent(currentAgent, out abilityModule);
            string abilityBtName = AccessData<string>(GetParametersSymbol(0));
            abilityModule.RestartCooldown(abilityBtName);
        }

        public override void Step()
        {
            
        }

        public override bool Complete()
		{
			return true;
		}

	}
}
