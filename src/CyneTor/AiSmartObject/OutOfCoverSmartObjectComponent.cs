/*
 * Tracks the single agent that occupies an out-of-cover spot and releases the spot if that agent
 * dies. Activate subscribes to the agent's death, guarded against double binding, and records the
 * agent as occupant. Deactivate unsubscribes and clears the occupant. When the dying agent is the
 * occupant, the death handler clears it and deactivates the owning smart object for that agent.
 * HealthModules are cached per agent id.
 */
using System.Collections.Generic;
using UnityEngine;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.SmartObjectComponent;
using CyneTor.AiModule;

namespace CyneTor.AiSmartObject
{
    public class OutOfCoverSmartObjectComponent : AbstractSmartObjectComponent
    {
        public static int count = 0;
        private SmartObject _smartObject;
        private Agent _currentAgent;

        public bool allowDeployment;

        public SmartObject smartObject
        {
            get { return _smartObject; }
        }

		private Dictionary<uint, HealthModule> _agentIdToHealthModule	= new Dictionary<uint, HealthModule>();

		public OutOfCoverSmartObjectComponent(SmartObject smartObject, bool allowDeployment)
        {
            _smartObject = smartObject;
            this.allowDeployment = allowDeployment;
        }

		public void RegisterAgent(Agent agent)
		{
			_currentAgent = agent;
		}

		public void EraseAgent()
		{
			_currentAgent = null;
		}

		public bool IsFree()
		{
			return _currentAgent == null;
		}

		public bool IsOccupiedByAnotherAgent(Agent agent)
		{
            // Returns false when the spot is free or is already held by the given agent.
            return _currentAgent != null && agent != _currentAgent;
		}

		public Vector3 position
		{
			get { return _smartObject.position; }
        }

		public Agent currentAgent
		{
			get { return _currentAgent; }
		}

        public override void Activate(Agent agent)
        {
            HealthModule healthModule = GetModuleFromAgent<HealthModule>(agent, _agentIdToHealthModule);
            if(healthModule.killed.HasCallback(AgentKilledHandler) == false)
            {
                healthModule.killed.Bind(AgentKilledHandler);
            }                

			RegisterAgent(agent);
		}

        private void AgentKilledHandler(HealthModule healthModule)
        {
            if (healthModule.owner == _currentAgent)
            {
				// The occupant is cleared before the smart object's Deactivate runs, so IsFree
				// already reports true at that point.
				_currentAgent = null;
				_smartObject.Deactivate(healthModule.owner);
            }
        }

		public override void Deactivate(Agent agent)
        {
            HealthModule healthModule = GetModuleFromAgent<HealthModule>(agent, _agentIdToHealthModule);
            if (healthModule.killed.HasCallback(AgentKilledHandler))
            {
                healthModule.killed.Unbind(AgentKilledHandler);
            }

			RegisterAgent(null);
        }

        public override bool Initialize(Agent agent)
		{
			return true;
		}

        private T GetModuleFromAgent<T>(Agent target, Dictionary<uint, T> dictionary) where T : AbstractModule
        {
            if (dictionary.ContainsKey(target.id) == false)
            {
                // A null module is cached too and returned on later calls.
                dictionary[target.id] = target.GetModule<T>();
            }
            return dictionary[target.id];
        }

    }
}
