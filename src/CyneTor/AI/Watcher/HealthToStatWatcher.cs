/*
 * Tags watching agents according to the health of the agents they watch, judged against a stat of
 * the watching agent. Parameters read in SetParams choose the stat, a percentage of it, the
 * direction of the comparison and how many watched agents must meet it. Each health change of a
 * watched agent updates, per linked watching agent, a list of the watched agent ids currently
 * meeting the condition, and the tag is added once that list is long enough. BindSignals and
 * UnbindSignals create and prune these lists as HealthModules come and go.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.Collection;
using CyneTor.AiModule;
using UnityEngine;

namespace CyneTor.AI.Watcher
{
    public class HealthToStatWatcher : AbstractAllSoldierWatcher<HealthModule>
    {
        protected Dictionary<uint, StatModule> _agentIdToStatModule = new Dictionary<uint, StatModule>();
        /// <summary>
        /// Watching agent id to the ids of watched agents whose health currently meets the
        /// condition; the list length is compared against _occurrence.
        /// </summary>
        protected Dictionary<uint, List<uint>> _watchingAgentIdToOccurrence = new Dictionary<uint, List<uint>>();

        // Msm Symbol
        bool _isInferior;
        Symbol _isInferiorSymbol = new Symbol() { name="IsInferior" };

        int _statId = int.MinValue;
        Symbol _statIdSymbol = new Symbol() { name="StatId" };

        float _percentage = 1f;
        Symbol _percentageSymbol = new Symbol() { name = "Percent" };

        int _occurrence = int.MinValue;
        Symbol _occurrenceSymbol = new Symbol() { name="Occurrence" };

        
        public HealthToStatWatcher() : base()
        {
        }

        public override AbstractArchetypePropertyWatcher Clone()
        {
            return new HealthToStatWatcher();
        }

        protected override void SetParams()
        {
            base.SetParams();
            _isInferior = AccessData<bool>(_isInferiorSymbol);
            _statId = AccessData<int>(_statIdSymbol);
            // The percentage is clamped into 0..1, so 1.5 becomes 1 and -0.2 becomes 0; without
            // data it is 1, meaning the full stat value.
            _percentage = HasData<float>(_percentageSymbol) ? Mathf.Clamp01(AccessData<float>(_percentageSymbol)) : 1f;
            // Without data one qualifying watched agent is enough for the tag.
            _occurrence = HasData<int>(_occurrenceSymbol) ? AccessData<int>(_occurrenceSymbol) : 1;
        }

        protected override void BindSignals(HealthModule module)
        {
            // Guarded so a module passed here more than once still fires OnHealthChanged only once
            // per change.
            if (!module.healthChanged.HasCallback(OnHealthChanged))
            {
                module.healthChanged.Bind(OnHealthChanged);
            }

            // Ensures an occurrence list exists for each watching agent linked to this module's
            // owner; lists that already exist keep their entries.
            for (int i = 0, length = _watchingAgents.Count; i < length; i++)
            {
                if (_watchedAgentIdToWatchingAgentsId[module.owner.id].Contains(_watchingAgents[i].id))
                {
                    if (!_watchingAgentIdToOccurrence.ContainsKey(_watchingAgents[i].id))
                    {
                        _watchingAgentIdToOccurrence[_watchingAgents[i].id] = new List<uint>();
                    }
                }
            }
        }

        protected override void UnbindSignals(HealthModule module)
        {
            if (module != null && module.healthChanged.HasCallback(OnHealthChanged))
            {
                module.healthChanged.Unbind(OnHealthChanged);
            }

            // Removing the owner from every linked list keeps a departed agent from counting
            // toward _occurrence.
            if (module == null || !_watchedAgentIdToWatchingAgentsId.ContainsKey(module.owner.id)) return;

            for (int i = 0, length = _watchingAgents.Count; i < length; i++)
            {
                if (_watchedAgentIdToWatchingAgentsId[module.owner.id].Contains(_watchingAgents[i].id))
                {
                    if (_watchingAgentIdToOccurrence[_watchingAgents[i].id].Contains(module.owner.id))
                    {
                        _watchingAgentIdToOccurrence[_watchingAgents[i].id].Remove(module.owner.id);
                    }
                }
            }
        }

        /// <summary>
        /// For each watching agent linked to the changed agent, the owner id is added to or removed
        /// from that watcher's list depending on the comparison, then the count is checked.
        /// </summary>
        protected  void OnHealthChanged(HealthModule module)
        {
            for (int i = 0, length = _watchingAgents.Count; i < length; i++)
            {
                if (!_watchedAgentIdToWatchingAgentsId[module.owner.id].Contains(_watchingAgents[i].id)) continue;

                StatModule statModule = GetStatModuleFromAgent(_watchingAgents[i]);
                if (statModule == null) continue;

                if (_isInferior)
                {
                    // Strictly below the threshold in inferior mode: with stat 100 and Percent
                    // 0.5, health 40 qualifies and 50 does not.
                    if (module.health < statModule.stat.stats[_statId] * _percentage)
                    {
                        if (!_watchingAgentIdToOccurrence[_watchingAgents[i].id].Contains(module.owner.id))
                        {
                            _watchingAgentIdToOccurrence[_watchingAgents[i].id].Add(module.owner.id);
                        }

                        // With Occurrence 2, two distinct watched agents must qualify at once
                        // before the tag is added; the Contains check stops one agent from being
                        // counted twice.
                        if (_watchingAgentIdToOccurrence[_watchingAgents[i].id].Count >= _occurrence)
                        {
                            // This class only ever adds the tag; dropping below the count later
                            // does not remove it.
                            AddTag(_watchingAgents[i], _tagName);
                        }
                    }
                    else if (_watchingAgentIdToOccurrence[_watchingAgents[i].id].Contains(module.owner.id))
                    {
                        _watchingAgentIdToOccurrence[_watchingAgents[i].id].Remove(module.owner.id);
                    }
                }

                if (!_isInferior)
                {
                    // Greater-or-equal here, so a health exactly at the threshold counts in this
                    // mode and not in inferior mode.
                    if (module.health >= statModule.stat.stats[_statId] * _percentage)
                    {
                        if (!_watchingAgentIdToOccurrence[_watchingAgents[i].id].Contains(module.owner.id))
                        {
                            _watchingAgentIdToOccurrence[_watchingAgents[i].id].Add(module.owner.id);
                        }

                        if (_watchingAgentIdToOccurrence[_watchingAgents[i].id].Count >= _occurrence)
                        {
                            AddTag(_watchingAgents[i], _tagName);
                        }
                    }
                    else if (_watchingAgentIdToOccurrence[_watchingAgents[i].id].Contains(module.owner.id))
                    {
                        _watchingAgentIdToOccurrence[_watchingAgents[i].id].Remove(module.owner.id);
                    }
                }
            }
           
        }

        #region Tools
        /// <summary>
        /// Whatever GetModule returns is cached per agent id, null included, and that cached value
        /// is returned on every later call.
        /// </summary>
        StatModule GetStatModuleFromAgent(Agent agent)
        {
            if (!_agentIdToStatModule.ContainsKey(agent.id))
            {
                _agentIdToStatModule.Add(agent.id, agent.GetModule<StatModule>());
            }

            return _agentIdToStatModule[agent.id];
        }
        #endregion Tools
    }
}
