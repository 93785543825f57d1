/*
 * Keeps an agent's ability tags in step with its abilities. Non-active abilities already present
 * when the AbilityModule is bound are tagged at once, an ability becoming ready adds its config
 * tag, and interruption or end removes that tag. If the agent has no AbilityModule at Initialize,
 * the watcher waits on moduleAdded, binds when that module appears, then stops listening. Dispose
 * undoes both the wait and the three signal bindings.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.Collection;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Type;

namespace CyneTor.AI.Watcher {
    public class AbilityWatcher : AbstractArchetypePropertyWatcher
    {
        public AbilityWatcher() {}

        // Clone
        public override AbstractArchetypePropertyWatcher Clone()
        {
            return new AbilityWatcher();
        }

        // Initialization
        protected override void Initialize(Environment environment, Agent agent)
        {
            var abilityModule = agent.GetModule<AbilityModule>();
            if (abilityModule == null)
            {
                // OnModuleAdded unbinds this handler after the first AbilityModule arrives, so
                // later module additions are ignored.
                agent.moduleAdded.Bind(OnModuleAdded);
                return;
            }

            BindAbilityModule(abilityModule);
        }

        private void OnModuleAdded(Agent agent, AbstractModule module)
        {
            if (module is AbilityModule)
            {
                agent.moduleAdded.Unbind(OnModuleAdded);
                BindAbilityModule(module as AbilityModule);
            }
        }

        private void BindAbilityModule(AbilityModule abilityModule)
        {
            abilityModule.abilityReady.Bind(OnAbilityReady);
            abilityModule.abilityInterrupted.Bind(OnAbilityEnded);
            abilityModule.abilityEnded.Bind(OnAbilityEnded);

            for (var index = 0; index < abilityModule.abilityCount; ++index)
            {
                OnAbilityAdded(abilityModule, abilityModule.abilities[index]);
            }
        }

        private void OnAbilityAdded(AbilityModule abilityModule, Ability ability)
        {
            // Active abilities are skipped here; they get their tag only when abilityReady fires.
            if (ability == null || ability.config.mode == AbilityModeEnum.ACTIVE)
            {
                return;
            }
            AddTag(abilityModule.owner, ability.config.tag);
        }

        private void OnAbilityReady(AbilityModule abilityModule, AbilityConfig config)
        {
            AddTag(abilityModule.owner, config.tag);
        }

        private void OnAbilityEnded(AbilityModule abilityModule, AbilityConfig config)
        {
            RemoveTag(abilityModule.owner, config.tag);
        }

        // Dispose
        public override void Dispose(Agent agent)
        {
            if (agent.moduleAdded.HasCallback(OnModuleAdded)) agent.moduleAdded.Unbind(OnModuleAdded);
            var abilityModule = agent.GetModule<AbilityModule>();
            // abilityReady serves as the marker that BindAbilityModule ran, since all three
            // signals are bound together.
            if (abilityModule == null || !abilityModule.abilityReady.HasCallback(OnAbilityReady)) return;
            abilityModule.abilityReady.Unbind(OnAbilityReady);
            abilityModule.abilityInterrupted.Unbind(OnAbilityEnded);
            abilityModule.abilityEnded.Unbind(OnAbilityEnded);
        }
    }
}
