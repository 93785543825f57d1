/*
 * Holds two health-based watchers. AgentSetHealthOnceWatcher adds a soldier to each watching
 * agent's blackboard set the moment a hit takes it from above to at-or-below a health-ratio
 * threshold. AgentSetHealthWatcher instead keeps, per watching agent, a list of agents currently
 * on the configured side of the threshold, fed by an AgentSetModuleWatcherHelper. It toggles the
 * tag when that list's size reaches, or falls below, a count threshold.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.Collection;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Helper;
using System.Collections.Generic;

namespace CyneTor.AI.Watcher {

    public class AgentSetHealthOnceWatcher : AbstractAllSoldierHealthBlackboardWatcher
    {
        Symbol _healthRatioThresholdSymbol = new Symbol{ name = "HealthRatioThreshold"  };
        private float _healthRatioThreshold = float.MinValue;

        public AgentSetHealthOnceWatcher(){}

        // Clone
        public override AbstractArchetypePropertyWatcher Clone()
        {
            return new AgentSetHealthOnceWatcher();
        }

        // Specialized behaviors
        protected override void SetParams()
        {
            // Set before base.SetParams so that a BlackboardKey parameter, when present, overrides
            // this default.
            _blackboardKey = KEY;

            base.SetParams();

            _healthRatioThreshold = AccessData<float>(_healthRatioThresholdSymbol);
        }

        // Callback for the healthchanged of agent module
        protected override void HealthChangedHandler(HealthModule module)
        {
            // Fires only on the crossing. The hit must be a loss and leave the ratio at or under
            // the threshold, while health minus the negative delta, the pre-hit value, must be
            // above it. For example, with threshold 0.5 and maxHealth 100, going from 60 to 40
            // passes, while 40 to 30 does not.
            if (module.lastDamageDelta < 0 && module.healthRatio <= _healthRatioThreshold && ((module.health - module.lastDamageDelta) /
                    module.maxHealth) > _healthRatioThreshold)
            {
                Apply(module);
            }
        }

        const string KEY = "AgentSetHealthOnce";
    }

    public abstract class AgentSetHealthWatcher : OwnerHealthWatcher
    {
        private Symbol _agentCountTresholdSymbol = new Symbol { name = "AgentCountThreshold" };

        protected bool _includeSelf;
        protected TeamScopeEnum _teamScopeEnum;
        /// <summary>
        /// Holds one helper per watching agent, keyed by its id; its moduleDataChanged feeds
        /// ModuleDataChangedHandler.
        /// </summary>
        protected Dictionary<uint, AgentSetModuleWatcherHelper<HealthModule>> _agentIdToAgentSetModuleWatcherHelper = new Dictionary<uint, AgentSetModuleWatcherHelper<HealthModule>>();
        /// <summary>
        /// Per watching agent, the agents currently counted toward the count threshold.
        /// </summary>
        private Dictionary<uint, List<Agent>> _agentIdToAgentList = new Dictionary<uint, List<Agent>>();
        private int _agentCountThreshold;

        protected AgentSetHealthWatcher() { }

        // Clone
        public override AbstractArchetypePropertyWatcher Clone()
        {
            return null;
        }

        // Init
        protected override void Initialize(Environment environment, Agent agent)
        {
            base.Initialize(environment, agent);
            if (!_agentIdToAgentList.ContainsKey(agent.id))
            {
                // The list must exist before ModuleDataChangedHandler runs for this agent, since
                // the handler indexes the map directly.
                _agentIdToAgentList[agent.id] = new List<Agent>();
            }            
        }

        // Set Parameters
        protected override void SetParams()
        {
            base.SetParams();

            _agentCountThreshold = AccessData<int>(_agentCountTresholdSymbol);
        }

        // Specific callEvents
        protected override void BindAgent(Agent agent)
        {
            // _teamScopeEnum and _includeSelf are read here, so they must be set before agents are
            // bound.
            _agentIdToAgentSetModuleWatcherHelper[agent.id] = new AgentSetModuleWatcherHelper<HealthModule>(agent, _teamScopeEnum, _includeSelf);
            _agentIdToAgentSetModuleWatcherHelper[agent.id].moduleDataChanged.Bind(ModuleDataChangedHandler);
        }

        // Callback for the datachanged event
        protected void ModuleDataChangedHandler(AbstractModule module, Agent currentAgent)
        {
            var healthModule = (HealthModule)module;

            // A ratio of 0 removes the agent whatever the direction. A ratio exactly equal to the
            // threshold matches neither branch below and changes nothing.
            if (healthModule.healthRatio == 0 && _agentIdToAgentList[currentAgent.id].Contains(healthModule.owner))
            {
                _agentIdToAgentList[currentAgent.id].Remove(healthModule.owner);
                CheckAgentCountThreshold(currentAgent);
            }
            else if (healthModule.healthRatio > _healthRatioThreshold)
            {
                if (_triggerAboveThreshold && !_agentIdToAgentList[currentAgent.id].Contains(healthModule.owner))
                {
                    _agentIdToAgentList[currentAgent.id].Add(healthModule.owner);
                    CheckAgentCountThreshold(currentAgent);
                }
                else if (!_triggerAboveThreshold && _agentIdToAgentList[currentAgent.id].Contains(healthModule.owner))
                {
                    _agentIdToAgentList[currentAgent.id].Remove(healthModule.owner);
                    CheckAgentCountThreshold(currentAgent);
                }
            }
            else if (healthModule.healthRatio < _healthRatioThreshold)
            {
                // When counting agents below the threshold, only those with a ratio above 0 are
                // added.
                if (!_triggerAboveThreshold && healthModule.healthRatio > 0 && !_agentIdToAgentList[currentAgent.id].Contains(healthModule.owner))
                {
                    _agentIdToAgentList[currentAgent.id].Add(healthModule.owner);
                    CheckAgentCountThreshold(currentAgent);
                }
                else if (_triggerAboveThreshold && _agentIdToAgentList[currentAgent.id].Contains(healthModule.owner))
                {
                    _agentIdToAgentList[currentAgent.id].Remove(healthModule.owner);
                    CheckAgentCountThreshold(currentAgent);
                }
            }
        }

        private void CheckAgentCountThreshold(Agent agent)
        {
            // _agentIdToActive gates both branches, so the tag changes only on a transition. For
            // example, with count threshold 2 and agents counted above 0.5, X at 0.8 and Y at 0.7
            // bring the count to 2 and add the tag. Then X dropping to 0.3 leaves 1 and removes
            // it.
            if (_agentIdToAgentList[agent.id].Count >= _agentCountThreshold && !_agentIdToActive[agent.id])
            {
                AddTag(agent);
            }
            else if (_agentIdToAgentList[agent.id].Count < _agentCountThreshold && _agentIdToActive[agent.id])
            {
                RemoveTag(agent);
            }            
        }

        // Dispose
        public override void Dispose(Agent agent)
        {
            // Expects BindAgent to have run for this agent, since the helper is looked up
            // directly.
            _agentIdToAgentSetModuleWatcherHelper[agent.id].Dispose();
        }
    }
}
