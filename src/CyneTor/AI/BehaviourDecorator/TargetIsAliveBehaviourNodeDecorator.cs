/*
 * Decides whether all of the node's targets are dead. Initialize reads parameter 0 as either a
 * single Agent or an AgentSet, trying Agent first, and fills a list with the targets'
 * HealthModules. IsInterrupt then counts how many of them are still alive. HealthModules stay
 * cached per agent id across runs, while the target list is rebuilt on each Initialize.
 */
using System.Collections.Generic;
using UnityEngine;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using FentanorCore.AI.Core.Msa.Module.Behaviour.BehaviourDecorator;
using CyneTor.AiModule;

namespace CyneTor.AI.BehaviourDecorator
{
    public class TargetIsAliveBehaviourNodeDecorator : AbstractBehaviourNodeDecorator
    {
        private Dictionary<uint, HealthModule> _agentIdToHealthModule = new Dictionary<uint, HealthModule>();

		private List<HealthModule> _currentTargetsHealthModule = new List<HealthModule>();

        public TargetIsAliveBehaviourNodeDecorator()
            : base()
        {

        }

        public override AbstractBehaviourNodeDecorator Clone()
        {
            return new TargetIsAliveBehaviourNodeDecorator();
        }

        public override void Initialize()
        {
			// Cleared first so targets from the previous run do not linger.
			_currentTargetsHealthModule.Clear();

			if (HasData<Agent>(GetParametersSymbol(0)))
			{
				Agent target = AccessData<Agent>(GetParametersSymbol(0));
				if (target != null)
				{
					_currentTargetsHealthModule.Add(FindHealthModule(target));
				}
			}
			else if (HasData<AgentSet>(GetParametersSymbol(0)))
			{
				AgentSet targets = AccessData<AgentSet>(GetParametersSymbol(0));
				foreach(Agent target in targets.agents)
				{
					if (target != null)
					{
						_currentTargetsHealthModule.Add(FindHealthModule(target));
					}
				}
			}
        }

        public override bool IsInterrupt()
        {
			// Starts from the total and decrements once per dead target. With 3 targets and 2
			// dead, count ends at 1 and the result is false; with all 3 dead it ends at 0 and the
			// result is true. An empty list also gives 0, so having no targets counts as
			// interrupted.
			int totalCount = _currentTargetsHealthModule.Count;
			int count = totalCount;
			for (int i = 0; i < totalCount; ++i)
			{
				if(_currentTargetsHealthModule[i].isAlive == false)
				{
					count--;
				}
			}

			return count <= 0;
        }  

        /// <summary>
        /// Calls GetModule once per agent id and reuses the stored result on later lookups.
        /// </summary>
        private HealthModule FindHealthModule(Agent agent)
        {
            if (_agentIdToHealthModule.ContainsKey(agent.id))
            {
                return _agentIdToHealthModule[agent.id];
            }
            else
            {
                HealthModule healthModule = agent.GetModule<HealthModule>();
                _agentIdToHealthModule[agent.id] = healthModule;
                return healthModule;
            }
        }

    }
}
