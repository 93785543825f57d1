/*
 * Adds or removes a configured tag on an agent when its own health ratio crosses a threshold.
 * Initialize reads the tag name, the direction flag and the threshold through SetParams, then runs
 * the base setup and records the agent as untagged. HealthChangedHandler compares each new ratio
 * with the threshold. The AddTag and RemoveTag helpers keep _agentIdToActive in step with the tag,
 * so the tag is only added or removed when the ratio crosses the threshold.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.Collection;
using Signal;
using CyneTor.AiModule;

namespace CyneTor.AI.Watcher
{
    public class OwnerHealthWatcher : HealthWatcher
    {
        private readonly Symbol _tagNameSymbol = new Symbol()
        {
            name = "TagName"
        };

        private readonly Symbol _triggerAboveThresholdSymbol = new Symbol()
        {
            name = "TriggerAboveThreshold"
        };

        private readonly Symbol _healthRatioThresholdSymbol = new Symbol()
        {
            name = "HealthRatioThreshold"
        };

        /// <summary>
        /// When true the tag marks health above the threshold; when false it marks health below it.
        /// </summary>
        protected bool _triggerAboveThreshold;
        protected float _healthRatioThreshold = 0f;

        protected string _tagName = string.Empty;
        /// <summary>
        /// Whether this watcher currently has its tag on each agent, keyed by agent id so every
        /// agent bound to it keeps its own state.
        /// </summary>
        protected Dictionary<uint, bool> _agentIdToActive = new Dictionary<uint, bool>();

        public OwnerHealthWatcher()
        {
        }

        /// <summary>
        /// Returns a fresh watcher; no parameters are copied, and they are read again in
        /// Initialize.
        /// </summary>
        public override AbstractArchetypePropertyWatcher Clone()
        {
            return new OwnerHealthWatcher();
        }

        protected override void Initialize(Environment environment, Agent agent)
        {
            // Parameters are read first, so the tag name and threshold are already set when base
            // initialization runs.
            SetParams();
            base.Initialize(environment, agent);

            // An existing entry is kept, so initializing again for the same agent does not forget
            // a tag already applied.
            if (!_agentIdToActive.ContainsKey(agent.id))
            {
                _agentIdToActive[agent.id] = false;
            }
        }

        protected virtual void SetParams()
        {
            _tagName = AccessData<string>(_tagNameSymbol);
            _triggerAboveThreshold = AccessData<bool>(_triggerAboveThresholdSymbol);
            _healthRatioThreshold = AccessData<float>(_healthRatioThresholdSymbol);
        }

        /// <summary>
        /// Example with threshold 0.5 and _triggerAboveThreshold true: a ratio of 0.7 on an
        /// untagged owner adds the tag, and a later 0.3 removes it. A ratio of exactly 0.5 matches
        /// neither branch, so the state stays. The owner's id must already be in _agentIdToActive,
        /// which Initialize ensures; otherwise the indexer throws.
        /// </summary>
        protected override void HealthChangedHandler(HealthModule healthModule)
        {
            if (healthModule.healthRatio > _healthRatioThreshold)
            {
                if (_triggerAboveThreshold && !_agentIdToActive[healthModule.owner.id])
                {
                    AddTag(healthModule.owner);
                }
                else if (!_triggerAboveThreshold && _agentIdToActive[healthModule.owner.id])
                {
                    RemoveTag(healthModule.owner);
                }
            }
            else if (healthModule.healthRatio < _healthRatioThreshold)
            {
                if (!_triggerAboveThreshold && !_agentIdToActive[healthModule.owner.id])
                {
                    AddTag(healthModule.owner);
                }
                else if (_triggerAboveThreshold && _agentIdToActive[healthModule.owner.id])
                {
                    RemoveTag(healthModule.owner);
                }
            }
        }

        protected void AddTag(Agent agent)
        {
            AddTag(agent, _tagName);
            _agentIdToActive[agent.id] = true;
        }

        protected void RemoveTag(Agent agent)
        {
            RemoveTag(agent, _tagName);
            _agentIdToActive[agent.id] = false;
        }
    }
}
