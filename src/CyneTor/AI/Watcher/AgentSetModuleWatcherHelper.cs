/*
 * Relays health changes from agents in environment 0 to one watching agent, filtered by team scope
 * and a self flag. The constructor registers every agent already present, then binds agentAdded so
 * later agents are registered too. The inherited module handling then routes each T module's
 * changes into HealthChangedHandler. Modules whose owner fails the relationship test are unbound
 * on their first change. Dispose releases the environment binding and each agent's bindings.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.Collection;
using Signal;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Helper;

namespace CyneTor.AI.Watcher
{
	public class AgentSetModuleWatcherHelper<T> : ModuleWatcherHelper<T> where T : AbstractModule 
	{
		private Environment _env;
		private TeamScopeEnum _teamScopeEnum;
		private bool _includeSelf;

		public AgentSetModuleWatcherHelper(Agent agent, TeamScopeEnum teamScoreEnum, bool includeSelf)
		{
			_agent = agent;

			_teamScopeEnum = teamScoreEnum;
			_includeSelf = includeSelf;

			_env = EnvironmentManager.instance.GetEnvironment(0);

			// Existing agents are handled before agentAdded is bound, so the helper misses no
			// agent in either case.
			for (int i = 0; i < _env.agents.Count; i++)
			{
				AgentAddedHandler(_env.agents[i]);
			}

			_env.agentAdded.Bind(AgentAddedHandler);
		}

		public Signal<AbstractModule, Agent> moduleDataChanged
		{
			get
			{
				return _moduleDataChanged;
			}
		}

		private void AgentAddedHandler(Agent agent)
		{
			T module = agent.GetModule<T>();
			// An agent without a T module yet gets a moduleAdded binding, so a module attached
			// later is still picked up.
			if (module == null)
			{
				agent.moduleAdded.Bind(ModuleAddedHandler);
			}
			else
			{
				ModuleAddedHandler(agent, module);
			}
		}

		protected override void HealthChangedHandler(HealthModule healthModule) 
		{
			if (hasValidRelationship(healthModule.owner, _agent))
			{
				_moduleDataChanged.Execute(healthModule, _agent);
			}
			else
			{
				// An owner that fails the filter loses both its moduleAdded and module bindings,
				// so it stops reporting.
				if (healthModule.owner.moduleAdded.HasCallback(ModuleAddedHandler))
				{
					healthModule.owner.moduleAdded.Unbind(ModuleAddedHandler);
				}
				UnbindModule(healthModule);
			}
		}

		/// <summary>
		/// ENEMY returns true only when the teams differ, before the self flag is checked. ALLY
		/// needs the same team and ALL accepts any agent. Both exclude the agent itself unless
		/// _includeSelf is set. Example: ALL with _includeSelf false gives false for the watching
		/// agent and true for any other agent.
		/// </summary>
		private bool hasValidRelationship(Agent origin, Agent target)
		{
			if(_teamScopeEnum == TeamScopeEnum.ENEMY)
			{
				if(origin.team != target.team)
				{
					return true;
				}

				return false;
			}

			if(!_includeSelf && origin.id == target.id)
			{
				return false;
			}

			if(_teamScopeEnum == TeamScopeEnum.ALLY)
			{
				if(origin.team == target.team)
				{
					return true;
				}

				return false;
			}

			return true;
		}

		public void Dispose() 
		{
			if (_env != null)
			{
				if (_env.agentAdded.HasCallback(AgentAddedHandler))
				{
					_env.agentAdded.Unbind(AgentAddedHandler);
				}
			}

			for (int i = 0; i < _env.agents.Count; i++)
			{
				if (_env.agents[i] == null)
				{
					continue;
				}
				if (_env.agents[i].moduleAdded.HasCallback(ModuleAddedHandler))
				{
					_env.agents[i].moduleAdded.Unbind(ModuleAddedHandler);
				}

				T module = _env.agents[i].GetModule<T>();
				if (module != null)
				{
					UnbindModule(module);
				}
			}
		}
	}
}
