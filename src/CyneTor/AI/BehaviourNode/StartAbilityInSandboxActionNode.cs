/*
 * Ends the cooldown of an ability and waits until it stops. Start acts on the ability named by the
 * string in parameter 1, on the agent in parameter 0 or else the current agent. It also binds to
 * that module's ended and cancelled events. Complete returns false until one of the handlers sets
 * _abilityStopped. An ended event counts only for abilities in ACTIVE mode.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Type;

namespace CyneTor.AI.BehaviourNode
{
    public class StartAbilityInSandboxActionNode : AbstractGenericActionNode<AbilityModule, ArchetypeModule>
    {
        /// <summary>
        /// Reset in Start, set by either handler, and read by Complete.
        /// </summary>
        private bool _abilityStopped;

        //-----------------------------------------------------------------------

        public StartAbilityInSandboxActionNode() {}

        //-----------------------------------------------------------------------

        public override AbstractBehaviourNode Clone()
        {
            return new StartAbilityInSandboxActionNode();
        }

        //-----------------------------------------------------------------------

        public override void Start()
        {
            AbilityModule abilityModule = null;

            Agent agent = currentAgent;
            if (HasData<Agent>(GetParametersSymbol(0)))
            {
                agent = AccessData<Agent>(GetParametersSymbol(0));
            }

            GetModuleFromAgent(agent, out abilityModule);
            abilityModule.EndCooldown(AccessData<string>(GetParametersSymbol(1)));
            abilityModule.abilityEnded.Bind(OnAbilityEnded);
            abilityModule.abilityCancelled.Bind(OnAbilityCancelled);
            // Cleared on every Start, so a reused node does not complete at once because of a
            // previous run.
            _abilityStopped = false;
        }

        //-----------------------------------------------------------------------

        public override void Step()
        {

        }

        //-----------------------------------------------------------------------
        public override bool Complete()
        {
            return _abilityStopped;
        }

        //-----------------------------------------------------------------------
        void OnAbilityCancelled(AbilityModule abilityModule, AbilityConfig config)
        {
            // Unbinds itself, so a later cancel does not fire this handler again.
            abilityModule.abilityCancelled.Unbind(OnAbilityCancelled);

            _abilityStopped = true;
        }

        //-----------------------------------------------------------------------

        void OnAbilityEnded(AbilityModule abilityModule, AbilityConfig config)
        {
            // Ends of non-ACTIVE abilities are ignored, and both handlers stay bound, so the node
            // keeps waiting.
            if (config.mode != AbilityModeEnum.ACTIVE)
            {
                return;
            }

            abilityModule.abilityEnded.Unbind(OnAbilityEnded);

            // The cancelled handler may already have unbound itself, so it is removed only if it
            // is still registered.
            if (abilityModule.abilityCancelled.HasCallback(OnAbilityCancelled))
            {
                abilityModule.abilityCancelled.Unbind(OnAbilityCancelled);
            }

            _abilityStopped = true;
        }

        //-------------------------------------------------------------------
    }
}
