/*
 * Channels the ability named by parameter 0 and completes only after the AbilityModule signals
 * that the channel has ended. Start subscribes OnChannelEnded, stores a false completion flag
 * under the owner's id, and then starts the channel. OnChannelEnded unsubscribes itself and sets
 * the flag to true. Interrupt unsubscribes if the handler is still bound and interrupts the same
 * ability.
 */
using System.Collections.Generic;
using UnityEngine;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using CyneTor.SymbolEnum;
using CyneTor.Type;

namespace CyneTor.AI.BehaviourNode
{
    public class ChannelAbilityActionNode : AbstractGenericActionNode<AbilityModule>
    {
        private Dictionary<uint, bool> _agentIdToCompletion = new Dictionary<uint, bool>();

        public override AbstractBehaviourNode Clone()
        {
            return new ChannelAbilityActionNode();
        }        

		public override void Start()
		{
            BindTreeInteruption();

			AbilityModule abilityModule;
			GetModuleFromAgent(currentAgent, out abilityModule);
			abilityModule.abilityChannelEnded.Bind(OnChannelEnded);
            // The flag is reset before Channel, so a channel that ends during the Channel call is
            // not overwritten back to false.
            _agentIdToCompletion[abilityModule.owner.id] = false;

			string abilityBtName = AccessData<string>(GetParametersSymbol(0));
            abilityModule.Channel(abilityBtName);
		}

		public override void Step()
		{
		}

		public override bool Complete()
        {
            bool done = true; 
            // Throws if Start never ran for this agent, because the flag is only added there.
            return _agentIdToCompletion[currentAgent.id] == done;
        }

        private void OnChannelEnded(AbilityModule module, AbilityConfig config)
        {
            module.abilityChannelEnded.Unbind(OnChannelEnded);
            _agentIdToCompletion[module.owner.id] = true;
        }

		public override void Interrupt()
		{
            AbilityModule abilityModule;
            GetModuleFromAgent(currentAgent, out abilityModule);
            if(abilityModule.abilityChannelEnded.HasCallback(OnChannelEnded))
            {
                abilityModule.abilityChannelEnded.Unbind(OnChannelEnded);
            }

            string abilityBtName = AccessData<string>(GetParametersSymbol(0));
            abilityModule.Interrupt(abilityBtName);
		}
	}
}
