/*
 * Tags an agent while the number of agents targeting it lies within a configured range. Initialize
 * reads the tag name and the optional Min and Max, then attaches to the agent's HealthModule now
 * or once it is added. From then on, every change to the targeted-by set re-checks the count and
 * adds or removes the tag. Dispose detaches both handlers.
 */
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.Collection;
using Signal;

using System.Linq;

namespace CyneTor.AI.Watcher
{
	using CyneTor.AiModule;
	
	using UnityEngine;

    internal class TargetedWatcher : AbstractArchetypePropertyWatcher
	{
        Symbol _tagNameSymbol = new Symbol
        {
            name = "TagName"
        };

        Symbol _minSymbol = new Symbol()
        {
            name = "Min"
        };

        Symbol _maxSymbol = new Symbol()
        {
            name = "Max"
        };

        int _min;
        int _max;

        string _tagName = string.Empty;

        public TargetedWatcher()
        {

        }

        public override AbstractArchetypePropertyWatcher Clone()
        {
            return new TargetedWatcher();
        }

        protected override void Initialize(Environment environment, Agent agent)
        {
            _tagName = AccessData<string>(_tagNameSymbol);
            // Missing bounds default to at least one targeting agent and no upper limit, so by
            // default the tag means targeted by anyone.
            _min = HasData<int>(_minSymbol) ? AccessData<int>(_minSymbol) : 1;
            _max = HasData<int>(_maxSymbol) ? AccessData<int>(_maxSymbol) : int.MaxValue;

            HealthModule healthModule = agent.GetModule<HealthModule>();
            if (healthModule == null)
            {
                agent.moduleAdded.Bind(ModuleAddedHandler);
            }
            else
            {
                ModuleAddedHandler(agent, healthModule);
            }
        }

        void ModuleAddedHandler(Agent agent, AbstractModule module)
        {
            if (module is HealthModule)
            {
                if (agent.moduleAdded.HasCallback(ModuleAddedHandler))
                {
                    agent.moduleAdded.Unbind(ModuleAddedHandler);
                }

                HealthModule healthModule = (HealthModule)module;
                // Evaluated once right away, so the tag reflects agents already targeting before
                // any change signal fires.
                TargetedByAgentSetChangedHandler(healthModule);
                healthModule.targetedByAgentSetChanged.Bind(TargetedByAgentSetChangedHandler);
            }
        }

        /// <summary>
        /// Both bounds are inclusive. With Min 2 and Max 3, counts of 2 and 3 add the tag, while 1
        /// or 4 remove it. AddTag or RemoveTag is called on every change, since no per-agent state
        /// is kept here.
        /// </summary>
        void TargetedByAgentSetChangedHandler(HealthModule healthModule)
        {
            if(healthModule.targetedByAgentSet.agents.Count >= _min && healthModule.targetedByAgentSet.agents.Count <= _max)
            {
                AddTag(healthModule.owner, _tagName);
            }
            else
            {
                RemoveTag(healthModule.owner, _tagName);
            }
        }

        public override void Dispose(Agent agent)
        {
            if (agent.moduleAdded.HasCallback(ModuleAddedHandler))
            {
                agent.moduleAdded.Unbind(ModuleAddedHandler);
            }

            HealthModule healthModule = agent.GetModule<HealthModule>();
            if(healthModule != null && healthModule.targetedByAgentSetChanged.HasCallback(TargetedByAgentSetChangedHandler))
            {
                healthModule.targetedByAgentSetChanged.Unbind(TargetedByAgentSetChangedHandler);
            }
        }
    }
}
