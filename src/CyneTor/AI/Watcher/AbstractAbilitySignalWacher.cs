/*
 * Shared base for watchers driven by an AbilityModule signal on watched soldiers. When the signal
 * fires, each watching agent linked to the ability's owner receives the configured tag. Two
 * optional parameters narrow this: an offensive or non-offensive filter on the ability type, and
 * an enabling tag that the watching agent must already carry. Subclasses choose the signal and
 * pass OnAbilitySignalTriggered as its handler.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.Collection;
using CyneTor.AiModule;
using CyneTor.Helper;
using CyneTor.Type;
using System.Collections.Generic;

namespace CyneTor.AI.Watcher
{
    public abstract class AbstractAbilitySignalWacher : AbstractAllSoldierWatcher<AbilityModule>
    {
        /// <summary>
        /// Caches each agent's ArchetypeModule by id. A null module is cached too, so an agent
        /// without one is not looked up again.
        /// </summary>
        protected Dictionary<uint, ArchetypeModule> _agentIdToArchetype = new Dictionary<uint, ArchetypeModule>();
        private Symbol _watchOfferensiveAbilitySymbol = new Symbol { name = "WatchOffensiveAbility" };
        private Symbol _enablingTagNameSymbol = new Symbol { name = "EnablingTagName" };
        private Enum.AbilityTypeEnum _abilityWatched = Enum.AbilityTypeEnum.ALL;
        private string _enablingTagName = string.Empty;

        protected AbstractAbilitySignalWacher()
        {
        }

        // Set params
        protected override void SetParams()
        {
            base.SetParams();

            // WatchOffensiveAbility absent means ALL, true means OFFENSIVE only, and false means
            // NON_OFFENSIVE only. _enablingTagName, by contrast, keeps its previous value when its
            // parameter is missing.
            _abilityWatched = Enum.AbilityTypeEnum.ALL;
            if (HasData<bool>(_watchOfferensiveAbilitySymbol))
            {
                _abilityWatched = AccessData<bool>(_watchOfferensiveAbilitySymbol)
                    ? Enum.AbilityTypeEnum.OFFENSIVE
                    : Enum.AbilityTypeEnum.NON_OFFENSIVE;
            }

            if (HasData<string>(_enablingTagNameSymbol))
            {
                _enablingTagName = AccessData<string>(_enablingTagNameSymbol);
            }
        }

        protected void OnAbilitySignalTriggered(AbilityModule module, AbilityConfig config)
        {
            if (_abilityWatched != Enum.AbilityTypeEnum.ALL && config.type != _abilityWatched)
            {
                return;
            }

            var count = _watchingAgents.Count;
            for (var index = 0; index < count; ++index)
            {
                // Indexing the map directly relies on the owner's entry existing. That holds while
                // the signal is bound, because BindModule creates the entry before BindSignals and
                // UnbindModule unbinds before removing it.
                if (_watchedAgentIdToWatchingAgentsId[module.owner.id].Contains(_watchingAgents[index].id))
                {
                    var archetypeModule = GetArchetypeModuleFromAgent(_watchingAgents[index]);
                    // A watching agent without an ArchetypeModule is tagged whatever the enabling
                    // tag.
                    if (archetypeModule != null && _enablingTagName != string.Empty && !archetypeModule.HasTag(_enablingTagName))
                    {
                        continue;
                    }
                    AddTag(_watchingAgents[index], _tagName);
                }
            }
        }

        private ArchetypeModule GetArchetypeModuleFromAgent(Agent agent)
        {
            if (!_agentIdToArchetype.ContainsKey(agent.id))
            {
                _agentIdToArchetype.Add(agent.id, agent.GetModule<ArchetypeModule>());
            }
            return _agentIdToArchetype[agent.id];
        }
    }
}
