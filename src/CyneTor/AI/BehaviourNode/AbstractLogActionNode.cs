/*
 * Base for nodes that read the game logger's entries for a classifier chosen by the subclass.
 * Start fetches environment 0 and its GameLoggerModel, then lets SetParams read parameters. It
 * calls Fail when the logger is empty or holds no entries for the classifier. The two module
 * helpers keep a caller-supplied dictionary from agent id to module, so each agent's module is
 * looked up only once.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Type;


namespace CyneTor.AI.BehaviourNode {
	public abstract class AbstractLogActionNode : ActionBehaviourNode {
		protected abstract int classifier { get; }
		protected const int _TEAM_BLUE_MASK = CyneTor.Enum.LoggerClassifierMask.BLUE;
		protected const int _TEAM_RED_MASK = CyneTor.Enum.LoggerClassifierMask.RED;
		protected const int _ABILITY_MASK = CyneTor.Enum.LoggerClassifierMask.ABILITY;
		
		protected Environment _environment = default;
		protected GameLoggerModel _gameLoggerModel;
		protected List<int> _logs = default;
		protected string _targetedTeamName = string.Empty;
		protected uint _agentTargeted = uint.MaxValue;
		
		protected AbstractLogActionNode() : base() {}

		public override void Start() {
			GetLoggerModel();
			SetParams();
			if (_gameLoggerModel.data.count <= 0) {
				Fail();
			}
			_logs = _gameLoggerModel.data.ClassedData(classifier);
			if (_logs == null || _logs.Count <= 0) {
				Fail();
			}
		}
		
		public virtual void SetParams() {
			if (ParametersExist(0) && HasData<bool>(GetParametersSymbol(0))) {
				bool _isEnemyTeamTargeted = AccessData<bool>(GetParametersSymbol(0));
				_targetedTeamName = currentAgent.team.name;
				if (_isEnemyTeamTargeted) {
					// Switches to the other team. A RED name becomes BLUE, and any other name,
					// BLUE included, becomes RED.
					_targetedTeamName = _targetedTeamName == TeamHelper.RED ? TeamHelper.BLUE : TeamHelper.RED;
				}
			}
		}

		private void GetLoggerModel() {
			_environment = EnvironmentManager.instance.GetEnvironment(0);
			// The logger model is fetched only once per node instance, while the environment is
			// looked up again on every Start.
			if (_gameLoggerModel == null) {
				_gameLoggerModel = _environment.GetModel<GameLoggerModel>();
			}
		}
		
		protected Agent GetLogAgent(uint agentId) {
			Agent agent = _environment.GetAgentById(agentId);
			return agent;
		}

		protected U GetModuleFromAgent<U>(Agent target, ref Dictionary<uint, U> agentIdToModule) where U : AbstractModule {
			if (!agentIdToModule.ContainsKey(target.id)) {
				agentIdToModule[target.id] = target.GetModule<U>();
			}
			return agentIdToModule[target.id];
		}
		
		protected U GetModuleFromAgentId<U>(uint targetId, ref Dictionary<uint, U> agentIdToModule) where U : AbstractModule {
			if (!agentIdToModule.ContainsKey(targetId)) {
				Agent target = _environment.GetAgentById(targetId);
				// When no agent has this id, null is stored and returned, and later calls for the
				// same id return that cached null.
				agentIdToModule[targetId] = target?.GetModule<U>();
			}
			return agentIdToModule[targetId];
		}
	}
}
