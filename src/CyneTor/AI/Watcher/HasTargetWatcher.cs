/*
 * Maintains two tags on each agent this instance initializes: HAS_TARGET, which follows changes of
 * the TargetModule's target through its targetAgentChanged signal, and HAS_TARGET_IN_RANGE, which
 * a shared looping timer recomputes from distance. Initialize subscribes to the agent's removal
 * and either binds the TargetModule now or waits for it through moduleAdded. Each timer tick walks
 * _monitoredAgent and compares the distance to the target against a weapon range scaled by a stat
 * bonus. Modules are looked up through per-agent-id caches. Dispose undoes every subscription made
 * for one agent.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.Collection;
using CyneTor.AiModule;
using CyneTor.Helper;
using TagHelper = CyneTor.Helper.TagHelper;
using UnityEngine;

namespace CyneTor.AI.Watcher
{
    public class HasTargetWatcher : AbstractArchetypePropertyWatcher
    {
        // Global
        Timer _timer;

        /// <summary>
        /// Agents polled on each timer tick; entries leave on the agent's removed signal or on
        /// Dispose.
        /// </summary>
        List<Agent> _monitoredAgent = new List<Agent>();

        /// <summary>
        /// Caches keyed by agent id, filled lazily by GetModuleFromAgent.
        /// </summary>
        Dictionary<uint, TargetModule> _agentIdToTargetModule = new Dictionary<uint, TargetModule>();
        Dictionary<uint, WeaponModule> _agentIdToWeaponModule = new Dictionary<uint, WeaponModule>();
        Dictionary<uint, StatModule> _agentIdToStatModule = new Dictionary<uint, StatModule>();

        public HasTargetWatcher() : base()
        {
        }

        public override AbstractArchetypePropertyWatcher Clone()
        {
            return new HasTargetWatcher();
        }

        protected override void Initialize(Environment environment, Agent agent)
        {
            // Only the first Initialize builds the timer, so each later agent joins the same tick
            // loop instead of getting its own.
            if (_timer == null)
            {
                _timer = new Timer(0.1f, true, environment);
                _timer.looped.Bind(TimerTickedHandler);
                _timer.Start();
            }

            _monitoredAgent.Add(agent);
            agent.removed.Bind(AgentRemovedHandler);

            // Without a TargetModule yet, the agent is bound later from moduleAdded; otherwise the
            // same handler runs directly so both paths bind identically.
            TargetModule targetModule = GetModuleFromAgent<TargetModule>(agent, _agentIdToTargetModule);
            if (targetModule == null)
            {
                agent.moduleAdded.Bind(ModuleAddedHandler);
            }
            else
            {
                ModuleAddedHandler(agent, targetModule);
            }
        }

        void ModuleAddedHandler(Agent agent, AbstractModule module)
        {
            if (module is TargetModule)
            {
                // The HasCallback guard is needed because this handler is also called directly
                // from Initialize, where it may never have been bound to moduleAdded.
                if (agent.moduleAdded.HasCallback(ModuleAddedHandler))
                {
                    agent.moduleAdded.Unbind(ModuleAddedHandler);
                }

                // The module argument is ignored and the lookup goes through the cache, so the
                // module is stored under the agent id for the timer loop.
                var targetModule = GetModuleFromAgent<TargetModule>(agent, _agentIdToTargetModule);
                targetModule.targetAgentChanged.Bind(TargetAgentChangedHandler);
            }
        }


        #region Handlers
        /// <summary>
        /// Any non-null target adds HAS_TARGET and a null target removes it; only changes raised
        /// after binding reach here.
        /// </summary>
        public void TargetAgentChangedHandler(TargetModule targetModule)
        {
            if (targetModule.targetAgent == null)
            {
                RemoveTag(targetModule.owner, TagHelper.HAS_TARGET);
            }
            else
            {
                AddTag(targetModule.owner, TagHelper.HAS_TARGET);
            }
        }

        void TimerTickedHandler(Timer t)
        {
            // Every tick recomputes HAS_TARGET_IN_RANGE for each monitored agent; agents without a
            // TargetModule are skipped.
            foreach(Agent monitoredAgent in _monitoredAgent)
            {
                var targetModule = GetModuleFromAgent<TargetModule>(monitoredAgent, _agentIdToTargetModule);

                if (targetModule == null)
                {
                    continue;
                }

                Agent targetAgent = targetModule.targetAgent;

                if (targetAgent != null)
                {
                    var statModule = GetModuleFromAgent<StatModule>(monitoredAgent, _agentIdToStatModule);

                    WeaponModule weaponModule = GetModuleFromAgent<WeaponModule>(monitoredAgent, _agentIdToWeaponModule);

                    // The stat value is a fractional bonus on the weapon's range: maxRange 10 with
                    // weaponMaxRange 0.2 gives 10 + 10 * 0.2 = 12, and a distance of exactly 12
                    // still counts as in range.
                    float max = weaponModule.weapon.maxRange + (weaponModule.weapon.maxRange *  statModule.stat.weaponMaxRange);

                    if (Vector3.Distance(monitoredAgent.actor.position, targetAgent.actor.position) <= max)
                    {
                        AddTag(monitoredAgent, TagHelper.HAS_TARGET_IN_RANGE);
                    }
                    else
                    {
                        RemoveTag(monitoredAgent, TagHelper.HAS_TARGET_IN_RANGE);
                    }
                }
                else
                {
                    // Losing the target clears the in-range tag even though no distance is
                    // computed.
                    RemoveTag(monitoredAgent, TagHelper.HAS_TARGET_IN_RANGE);
                }
            }
        }

        void AgentRemovedHandler(Agent agent)
        {
            int index = _monitoredAgent.IndexOf(agent);

            if (index != -1)
            {
                _monitoredAgent.RemoveAt(index);
            }
        }
        #endregion Handlers

        /// <summary>
        /// A missing key or a cached null triggers a fresh GetModule, so a module added after the
        /// first lookup is picked up; a null result is stored again and retried on the next call.
        /// </summary>
        T GetModuleFromAgent<T>(Agent agent, Dictionary<uint, T> dictionary) where T : AbstractModule
        {
            if (!dictionary.ContainsKey(agent.id) || dictionary[agent.id] == null)
            {
                dictionary[agent.id] = agent.GetModule<T>();
            }

            return dictionary[agent.id];
        }

        public override void Dispose(Agent agent)
        {
            int index = _monitoredAgent.IndexOf(agent);

            // The TargetModule is fetched up front so its targetAgentChanged handler can be
            // unbound at the end.
            var module = GetModuleFromAgent<TargetModule>(agent, _agentIdToTargetModule);

            if (index != -1)
            {
                _monitoredAgent.RemoveAt(index);
            }

            if (agent.removed.HasCallback(AgentRemovedHandler))
            {
                agent.removed.Unbind(AgentRemovedHandler);
            }

            if (agent.moduleAdded.HasCallback(ModuleAddedHandler))
            {
                agent.moduleAdded.Unbind(ModuleAddedHandler);
            }

            if (module != null && module.targetAgentChanged.HasCallback(TargetAgentChangedHandler))
            {
                module.targetAgentChanged.Unbind(TargetAgentChangedHandler);
            }
        }
    }
}
