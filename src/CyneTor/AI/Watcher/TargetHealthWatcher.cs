/*
 * Applies the same threshold tagging as OwnerHealthWatcher, but to the health of the agent's
 * current target instead of its own. BindAgent creates a TargetModuleWatcherHelper for each agent
 * and listens to its moduleDataChanged signal. The handler tags the agent passed with that signal.
 * Dispose releases the helper's bindings.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.Collection;
using CyneTor.AiModule;

namespace CyneTor.AI.Watcher
{
    public class TargetHealthWatcher : OwnerHealthWatcher
    {
        private Dictionary<uint, TargetModuleWatcherHelper<HealthModule>> _agentIdToTargetModuleWatcherHelper = new Dictionary<uint, TargetModuleWatcherHelper<HealthModule>>();

        public TargetHealthWatcher()
        {
        }

        public override AbstractArchetypePropertyWatcher Clone()
        {
            return new TargetHealthWatcher();
        }

        protected override void BindAgent(Agent agent)
        {
            // A second bind for the same agent id replaces the stored helper.
            _agentIdToTargetModuleWatcherHelper[agent.id] = new TargetModuleWatcherHelper<HealthModule>(agent);
            _agentIdToTargetModuleWatcherHelper[agent.id].moduleDataChanged.Bind(ModuleDataChangedHandler);
        }

        /// <summary>
        /// Uses the same crossing rules as HealthChangedHandler, so a ratio equal to the threshold
        /// changes nothing. The agent's id must already be in _agentIdToActive, which
        /// OwnerHealthWatcher.Initialize adds.
        /// </summary>
        private void ModuleDataChangedHandler(AbstractModule module, Agent currentAgent)
        {
            HealthModule healthModule = (HealthModule)module;
            if (healthModule.healthRatio > _healthRatioThreshold)
            {
                if (_triggerAboveThreshold && !_agentIdToActive[currentAgent.id])
                {
                    AddTag(currentAgent);
                }
                else if (!_triggerAboveThreshold && _agentIdToActive[currentAgent.id])
                {
                    RemoveTag(currentAgent);
                }
            }
            else if (healthModule.healthRatio < _healthRatioThreshold)
            {
                if (!_triggerAboveThreshold && !_agentIdToActive[currentAgent.id])
                {
                    AddTag(currentAgent);
                }
                else if (_triggerAboveThreshold && _agentIdToActive[currentAgent.id])
                {
                    RemoveTag(currentAgent);
                }
            }
        }

        public override void Dispose(Agent agent)
        {
            // Throws if BindAgent never ran for this agent, because the indexer finds no helper.
            _agentIdToTargetModuleWatcherHelper[agent.id].Dispose();
        }
    }
}
