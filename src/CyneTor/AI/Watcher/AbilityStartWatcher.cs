/*
 * Tags watching agents when an ability starts on a soldier they watch. It does this by binding
 * AbilityModule.abilityStarted to the shared ability-signal handler. Each bind and unbind checks
 * HasCallback first, so repeated BindModule calls on one module never register the handler twice.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.AiModule;

namespace CyneTor.AI.Watcher { 

    public class AbilityStartWatcher : AbstractAbilitySignalWacher
    {
        public AbilityStartWatcher()
        {
        }

        // Clone
        public override AbstractArchetypePropertyWatcher Clone()
        {
            return new AbilityStartWatcher();
        }

        // Binding function
        protected override void BindSignals(AbilityModule module)
        {
            if (module != null && !module.abilityStarted.HasCallback(OnAbilitySignalTriggered))
            {
                module.abilityStarted.Bind(OnAbilitySignalTriggered);
            }
        }

        protected override void UnbindSignals(AbilityModule module)
        {
            if(module != null && module.abilityStarted.HasCallback(OnAbilitySignalTriggered))
            {
                module.abilityStarted.Unbind(OnAbilitySignalTriggered);
            }
        }
    }
}
