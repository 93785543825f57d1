/*
 * Links an archetype property watcher to the start of ability channeling. It binds and unbinds
 * OnAbilitySignalTriggered on the AbilityModule's abilityChannelStarted signal, and Clone returns
 * a fresh, unbound watcher.
 */
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.Type;
using CyneTor.AiModule;

namespace CyneTor.AI.Watcher
{
    public class AbilityCastWatcher : AbstractAbilitySignalWacher
    {
        public override AbstractArchetypePropertyWatcher Clone()
        {
            return new AbilityCastWatcher();
        }

        protected override void BindSignals(AbilityModule module)
        {
            // The HasCallback check stops repeated binds from adding the handler twice, and a null
            // module is skipped.
            if (module != null && module.abilityChannelStarted.HasCallback(OnAbilitySignalTriggered) == false)
            {
                module.abilityChannelStarted.Bind(OnAbilitySignalTriggered);
            }
        }

        protected override void UnbindSignals(AbilityModule module)
        {
            if (module != null && module.abilityChannelStarted.HasCallback(OnAbilitySignalTriggered))
            {
                module.abilityChannelStarted.Unbind(OnAbilitySignalTriggered);
            }
        }
    }
}
