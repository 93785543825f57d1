/*
 * Base for watchers where one instance serves several watching agents and follows every soldier in
 * the environment. Each Initialize registers a watching agent, reads parameters, and binds all
 * current soldiers, plus agentRemoved and each team's agentAdded for later ones. For every
 * soldier, BindModule records in _watchedAgentIdToWatchingAgentsId which watching agents pass the
 * owner and team filters, and binds the subclass signals only if at least one does. A watching
 * agent that gets the KILLED tag is unbound and dropped, and Dispose unbinds a soldier once its
 * last watching agent leaves.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.Collection;
using CyneTor.Enum;
using CyneTor.Helper;
using System.Collections.Generic;

namespace CyneTor.AI.Watcher {
    
    public abstract class AbstractAllSoldierWatcher<T> : AbstractArchetypePropertyWatcher where T: AbstractModule
    {
        private Symbol _watchEnemySymbol = new Symbol{ name = "WatchEnemy"};
        private Symbol _watchOwnerSymbol = new Symbol { name = "WatchOnlyOwner" };
        private Symbol _tagNameSymbol = new Symbol { name = "TagName" };

        protected string _tagName = string.Empty;
        protected OwnerScopeEnum _ownerTargeted = OwnerScopeEnum.EXCLUDE_OWNER;
        protected TeamScopeEnum _agentsTargeted;
        /// <summary>
        /// Per-agent cache of the watched module. A missing module is not cached, so GetModule
        /// retries on a later call.
        /// </summary>
        protected Dictionary<uint, T> _agentIdToModule = new Dictionary<uint, T>();
        /// <summary>
        /// Maps a watched agent id to the ids of the watching agents that accept it. A key exists
        /// only while that soldier's signals should be bound.
        /// </summary>
        protected Dictionary<uint, List<uint>> _watchedAgentIdToWatchingAgentsId = new Dictionary<uint, List<uint>>();
        /// <summary>
        /// Holds all watching agents sharing this instance; handlers scan this list, so entries
        /// stay until death or Dispose.
        /// </summary>
        protected List<Agent> _watchingAgents = new List<Agent>();

        protected abstract void BindSignals(T module);
        protected abstract void UnbindSignals(T module);

        protected AbstractAllSoldierWatcher() {}

        // Initialization
        protected override void Initialize(Environment environment, Agent agent)
        {
            // SetParams runs on every Initialize, so parameters are re-read for each watching
            // agent the instance serves.
            SetParams();

            if (!_watchingAgents.Contains(agent))
            {
                _watchingAgents.Add(agent);
                // The KILLED callback is bound only on first registration, so it is not added
                // twice for the same agent.
                agent.GetModule<ArchetypeModule>().BindTagAdded(TagHelper.KILLED, OnKilledTagAdded);
            }

            // Runs on every Initialize: soldiers already bound are re-evaluated against the new
            // watching agent. The HasCallback guards below keep the environment and team signals
            // bound only once.
            BindAgents(environment, agent);
        }

        // Set params
        protected virtual void SetParams()
        {
            _tagName = AccessData<string>(_tagNameSymbol);
            _agentsTargeted = TeamScopeEnum.ALL;

            if (HasData<bool>(_watchEnemySymbol))
            {
                _agentsTargeted = AccessData<bool>(_watchEnemySymbol) ? TeamScopeEnum.ENEMY : TeamScopeEnum.ALLY;
            }

            if (HasData<bool>(_watchOwnerSymbol))
            {
                // Unlike _agentsTargeted, which is reset to ALL above, _ownerTargeted keeps its
                // previous value when WatchOnlyOwner is missing; its initial value is
                // EXCLUDE_OWNER.
                _ownerTargeted = AccessData<bool>(_watchOwnerSymbol) ? OwnerScopeEnum.ONLY_OWNER : OwnerScopeEnum.EXCLUDE_OWNER;
            }
        }

        // Unbind if dead
        private void OnKilledTagAdded(ArchetypeModule module)
        {
            // Clears the dead agent as a watched soldier, then drops it from the watching list so
            // later triggers skip it.
            UnbindAgent(module.owner);

            _watchingAgents.Remove(module.owner);

            module.UnbindTagAdded(TagHelper.KILLED, OnKilledTagAdded);
        }

        // Bind agents
        private void BindAgents(Environment environment, Agent agent)
        {
            var count = environment.agents.Count;
            for (var index = 0; index < count; ++index)
            {
                BindAgent(environment.agents[index]);
            }

            if (!environment.agentRemoved.HasCallback(UnbindAgent))
            {
                environment.agentRemoved.Bind(UnbindAgent);
            }

            count = environment.NumTeams();
            for (var index = 0; index < count; ++index)
            {
                if (!environment.GetTeamByIndex(index).agentAdded.HasCallback(BindAgent))
                {
                    environment.GetTeamByIndex(index).agentAdded.Bind(BindAgent);
                }
            }
        }

        private void UnbindAgent(Agent agent)
        {
            // Only agents with the soldier job are ever bound, so all others are ignored here too.
            if (agent.job == null || agent.job.name != JobHelper.SOLDIER)
            {
                return;
            }

            var moduleToWatch = GetModule(agent);
            UnbindModule(moduleToWatch);
        }

        private void BindAgent(Agent agent)
        {
            if (agent.job == null || agent.job.name != JobHelper.SOLDIER)
            {
                return;
            }

            var moduleToWatch = GetModule(agent);
            if (moduleToWatch == null)
            {
                // A soldier that lacks the module yet is bound later from OnModuleAdded, which
                // unbinds itself once the module arrives.
                agent.moduleAdded.Bind(OnModuleAdded);
                return;
            }

            BindModule(moduleToWatch);
        }

        // Module management
        protected T GetModule(Agent agent)
        {
            if (!_agentIdToModule.ContainsKey(agent.id))
            {
                var agentModule = agent.GetModule<T>();
                if (agentModule == null)
                {
                    return null;
                }

                _agentIdToModule.Add(agent.id, agentModule);
            }
            return _agentIdToModule[agent.id];
        }

        private void OnModuleAdded(Agent agent, AbstractModule module)
        {
            var newModule = module as T;
            if (newModule != null)
            {
                _agentIdToModule[agent.id] = newModule;

                BindModule(newModule);
                agent.moduleAdded.Unbind(OnModuleAdded);
            }
        }

        private void BindModule(T module)
        {
            var count = _watchingAgents.Count;
            for (var index = 0; index < count; ++index)
            {
                if (!IsAgentValidToWatch(_watchingAgents[index], module.owner))
                {
                    continue;
                }

                if (!_watchedAgentIdToWatchingAgentsId.ContainsKey(module.owner.id))
                {
                    _watchedAgentIdToWatchingAgentsId.Add(module.owner.id, new List<uint>());
                }

                if (!_watchedAgentIdToWatchingAgentsId[module.owner.id].Contains(_watchingAgents[index].id))
                {
                    _watchedAgentIdToWatchingAgentsId[module.owner.id].Add(_watchingAgents[index].id);
                }
            }

            if (_watchedAgentIdToWatchingAgentsId.ContainsKey(module.owner.id))
            {
                BindSignals(module);
            }
        }

        private void UnbindModule(T module)
        {
            // UnbindSignals is called before the null check, so overrides must tolerate a null
            // module, as the health and ability overrides do.
            UnbindSignals(module);

            if(module == null || !_watchedAgentIdToWatchingAgentsId.ContainsKey(module.owner.id))
            {
                return;
            }

            _watchedAgentIdToWatchingAgentsId[module.owner.id].Clear();
            _watchedAgentIdToWatchingAgentsId.Remove(module.owner.id);
        }

        private bool IsAgentValidToWatch(Agent watchingAgent, Agent watchedAgent)
        {
            // These are the owner and team filters. With WatchOnlyOwner true, a watching agent
            // accepts only itself. With WatchEnemy true, an agent on the same team is rejected,
            // and ALL passes any team.
            if (watchingAgent.id == watchedAgent.id && _ownerTargeted == OwnerScopeEnum.EXCLUDE_OWNER)
            {
                return false;
            }

            if (watchingAgent.id != watchedAgent.id && _ownerTargeted == OwnerScopeEnum.ONLY_OWNER)
            {
                return false;
            }

            if (watchingAgent.team != watchedAgent.team && _agentsTargeted == TeamScopeEnum.ALLY)
            {
                return false;
            }

            if (watchingAgent.team == watchedAgent.team && _agentsTargeted == TeamScopeEnum.ENEMY)
            {
                return false;
            }

            return true;
        }

        protected Agent GetAgentById(uint id)
        {
            var count = _watchingAgents.Count;
            for (var index = 0; index < count; ++index)
            {
                if (_watchingAgents[index].id == id)
                {
                    return _watchingAgents[index];
                }
            }
            return null;
        }

        public override void Dispose(Agent agent)
        {
            var count = agent.environment.agents.Count;
            for (var index = 0; index < count; ++index)
            {
                var currentAgent = agent.environment.agents[index];
                if (_watchedAgentIdToWatchingAgentsId.ContainsKey(currentAgent.id))
                {
                    // Example: soldier 7 is watched by agents [3, 5]. Disposing 3 leaves [5] and
                    // keeps 7 bound; disposing 5 as well empties the list and unbinds 7.
                    if (_watchedAgentIdToWatchingAgentsId[currentAgent.id].Contains(agent.id))
                    {
                        _watchedAgentIdToWatchingAgentsId[currentAgent.id].Remove(agent.id);
                        if (_watchedAgentIdToWatchingAgentsId[currentAgent.id].Count <= 0)
                        {
                            UnbindAgent(currentAgent);
                            // This covers the case where UnbindAgent returned early and left the
                            // entry in place, such as when no module is found.
                            _watchedAgentIdToWatchingAgentsId.Remove(currentAgent.id);
                        }
                    }
                }
            }

            _watchingAgents.Remove(agent);
        }
    }

    public abstract class AbstractAllSoldierWatcher<T1, T2> : AbstractAllSoldierWatcher<T1> where T1 : AbstractModule where T2 : AbstractModule
    {
        /// <summary>
        /// Second-module cache. Unlike GetModule, it stores a null result, so an agent without the
        /// module is never looked up again.
        /// </summary>
        private Dictionary<uint, T2> _agentIdToT2Module = new Dictionary<uint, T2>();

        protected AbstractAllSoldierWatcher() {}

        protected void GetModuleFromAgent(Agent target, out T2 module)
        {
            if (!_agentIdToT2Module.ContainsKey(target.id))
            {
                _agentIdToT2Module[target.id] = target.GetModule<T2>();
            }
            module = _agentIdToT2Module[target.id];
        }
        
    }

    public abstract class AbstractAllSoldierWatcher<T1, T2, T3> : AbstractAllSoldierWatcher<T1, T2> where T1 : AbstractModule where T2 : AbstractModule where T3 : AbstractModule
    {
        /// <summary>
        /// Third-module cache with the same rules; the out parameter's type picks which
        /// GetModuleFromAgent overload runs.
        /// </summary>
        private Dictionary<uint, T3> _agentIdToT3Module = new Dictionary<uint, T3>();

        protected AbstractAllSoldierWatcher() {}

        protected void GetModuleFromAgent(Agent target, out T3 module)
        {
            if (!_agentIdToT3Module.ContainsKey(target.id))
            {
                _agentIdToT3Module[target.id] = target.GetModule<T3>();
            }
            module = _agentIdToT3Module[target.id];
        }
    }
}
