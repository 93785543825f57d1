/*
 * Collects watched soldiers into a blackboard AgentSet on each watching agent when a
 * subclass-defined health condition fires. Apply walks the watching agents linked to the module's
 * owner, starts or extends the set under the configured key, and adds the tag so the next trigger
 * appends instead of replacing. Unless KeepAgentsOnWatch is set, the owner is then dropped from
 * watching and its signal unbound, so each soldier triggers at most once. The non-generic subclass
 * fixes the module to HealthModule and binds healthChanged to an abstract handler.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.Collection;
using CyneTor.AiModule;
using System.Collections.Generic;

namespace CyneTor.AI.Watcher {

    public abstract class AbstractAllSoldierHealthBlackboardWatcher<T> : AbstractAllSoldierWatcher<T, BlackboardModule, ArchetypeModule> where T: AbstractModule
    {
        private Symbol _blackboardKeySymbol = new Symbol { name = "BlackboardKey" };
        private Symbol _keepAgentsOnWatchSymbol = new Symbol { name = "KeepAgentsOnWatch" };
        protected string _blackboardKey = string.Empty;
        private bool _keepAgentsOnWatch;

        protected AbstractAllSoldierHealthBlackboardWatcher() {}

        public override AbstractArchetypePropertyWatcher Clone()
        {
            return null;
        }

        protected override void SetParams()
        {
            base.SetParams();

            if (HasData<string>(_blackboardKeySymbol))
            {
                _blackboardKey = AccessData<string>(_blackboardKeySymbol);
            }

            if (HasData<bool>(_keepAgentsOnWatchSymbol))
            {
                _keepAgentsOnWatch = AccessData<bool>(_keepAgentsOnWatchSymbol);
            }
        }

        protected void Apply(T module)
        {
            var count = _watchingAgents.Count;
            for (var index = 0; index < count; ++index)
            {
                if (_watchedAgentIdToWatchingAgentsId[module.owner.id].Contains(_watchingAgents[index].id))
                {
                    BlackboardModule blackboardModule;
                    GetModuleFromAgent(_watchingAgents[index], out blackboardModule);

                    ArchetypeModule archetypeModule;
                    GetModuleFromAgent(_watchingAgents[index], out archetypeModule);

                    // The tag doubles as a "set already started" flag. When it is absent, the
                    // key's contents are replaced by a one-agent set: watcher A first seeing
                    // soldier B gets [B]. When soldier C triggers next, the tag is present and A's
                    // set becomes [B, C].
                    if (!archetypeModule.HasTag(_tagName))
                    {
                        blackboardModule.data.Set(_blackboardKey, new AgentSet(new List<Agent> { module.owner }));
                    }
                    else
                    {
                        var agentSet = blackboardModule.data.Get<AgentSet>(_blackboardKey);
                        agentSet.agents.Add(module.owner);
                        // The appended list is copied into a new AgentSet and stored again, so the
                        // key receives a fresh value on every append.
                        blackboardModule.data.Set(_blackboardKey, new AgentSet(new List<Agent>(agentSet.agents)));
                    }
                    archetypeModule.AddTag(_tagName);
                }
            }

            // This runs after the loop, so every linked watching agent is served before the
            // owner's entry is cleared.
            if (!_keepAgentsOnWatch && _watchedAgentIdToWatchingAgentsId.ContainsKey(module.owner.id))
            {
                _watchedAgentIdToWatchingAgentsId[module.owner.id].Clear();
                _watchedAgentIdToWatchingAgentsId.Remove(module.owner.id);
                UnbindSignals(module);
            }
        }
    }

    
    public abstract class AbstractAllSoldierHealthBlackboardWatcher : AbstractAllSoldierHealthBlackboardWatcher<HealthModule>
    {
        protected AbstractAllSoldierHealthBlackboardWatcher() {}
        public override AbstractArchetypePropertyWatcher Clone()
        {
            return null;
        }

        protected override void BindSignals(HealthModule module)
        {
            if(module != null && !module.healthChanged.HasCallback(HealthChangedHandler))
            {
                module.healthChanged.Bind(HealthChangedHandler);
            }
        }

        protected override void UnbindSignals(HealthModule module)
        {
            if(module != null && module.healthChanged.HasCallback(HealthChangedHandler))
            {
                module.healthChanged.Unbind(HealthChangedHandler);
            }
        }

        //Handler for health change
        protected abstract void HealthChangedHandler(HealthModule module);
    }
}
