/*
 * Starts the ability named by parameter 0 on the current agent and reports completion right away.
 * Start binds both tree interruption and termination for the agent, so either event reaches
 * EndAbility, which restarts that ability's cooldown.
 */
using UnityEngine;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using CyneTor.Type;

namespace CyneTor.AI.BehaviourNode
{
    public class StartAbilityActionNode : AbstractGenericActionNode<AbilityModule>
    {
        public override AbstractBehaviourNode Clone()
        {
            return new StartAbilityActionNode();
        }

		public override void Start()
		{
            BindTreeInteruption(currentAgent);
            BindTreeTerminate(currentAgent);

			AbilityModule abilityModule;
			GetModuleFromAgent(currentAgent, out abilityModule);
			string abilityBtName = AccessData<string>(GetParametersSymbol(0));
            abilityModule.Start(abilityBtName);
		}

		public override void Step()
		{
		}

		public override bool Complete()
		{
            return true;
		}

        public override void Interrupt()
        {
            EndAbility();
        }

        public override void Terminate()
        {
            EndAbility();
        }

        /// <summary>
        /// Reads parameter 0 again rather than storing it, so it acts on whatever name the data
        /// holds at the time of interruption or termination.
        /// </summary>
        public void EndAbility()
        {
            AbilityModule abilityModule;
            GetModuleFromAgent(currentAgent, out abilityModule);
            string abilityBtName = AccessData<string>(GetParametersSymbol(0));
            abilityModule.RestartCooldown(abilityBtName);
        }

	}
}
