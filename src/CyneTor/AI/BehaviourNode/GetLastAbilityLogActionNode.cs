/*
 * Finds, among the team's ability logs, the newest log whose ability is in a target state, whose
 * agent is alive and whose ability is still usable. It writes that agent and the ability name to
 * outputs 0 and 1. SetParams reads the target state from parameter 1. Complete scans the logs from
 * last to first and considers only the latest unstashed log of each agent. HealthModules and
 * AbilityModules are cached per agent id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.AiModule;
using CyneTor.Helper;
using CyneTor.SymbolEnum;
using CyneTor.Type;

namespace CyneTor.AI.BehaviourNode
{
    public class GetLastAbilityLogActionNode : AbstractLogActionNode
    {
        private Enum.AbilityStateEnum _abilityStateTarget;
		private Dictionary<uint, HealthModule> _agentIdToHealhModule     = new Dictionary<uint, HealthModule>();
        private Dictionary<uint, AbilityModule> _agentIdToAbilityModule = new Dictionary<uint, AbilityModule>();

        /// <summary>
        /// Ids of agents whose latest unstashed log has already been examined; the list is cleared
        /// at each Complete.
        /// </summary>
        private List<uint> _checkedAgentIds = new List<uint>();

        public GetLastAbilityLogActionNode()
            : base()
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new GetLastAbilityLogActionNode();
        }

        protected override int classifier
        {
            get { return (_targetedTeamName == TeamHelper.BLUE ? _TEAM_BLUE_MASK : _TEAM_RED_MASK) | _ABILITY_MASK; }
        } 

        public override void Step() { }          

        public override void SetParams()
        {
            base.SetParams();

			_abilityStateTarget      = (AccessData<AbstractEnumSymbol>(GetParametersSymbol(1)) as AbilityStateSymbolEnum).CurrentEnum;
        }

        public override bool Complete()
        {
			AbilityLog log = null;
			int logsCount = _logs.Count;
            _checkedAgentIds.Clear();
			for (int i = logsCount - 1; i >= 0; --i)
			{
                log = _gameLoggerModel.data.all[_logs[i]] as AbilityLog;
				if (log.isStashed)
				{
                    log = null;
                    continue;
                }
                // Once an agent's newer log is rejected, its older logs are skipped. Example with
                // logs A in state S, B not in S, A not in S: the scan rejects A's last log, then
                // B's, then skips A's first log, so the node fails.
                if (_checkedAgentIds.Contains(log.sourceId) == true)
                {
                    log = null;
                    continue;
                }
                if (log.state == _abilityStateTarget && IsAgentIdAlive(log.sourceId) && IsAbilityValid(log.sourceId, log.btName))
                {
                    break;
                }
                // Stashed logs are skipped before this point, so they never mark an agent as
                // checked.
                _checkedAgentIds.Add(log.sourceId);

                log = null;
            }

            if (log != null)
            {
                UpdateData<Agent>(GetOutputSymbol(0), _environment.GetAgentById(log.sourceId));
                UpdateData<string>(GetOutputSymbol(1), log.btName);
            }
            else
            {
                Fail();
            }

            // Returns true whether or not a log was found; a miss is signalled only through Fail.
            return true;
        }

        private bool IsAgentIdAlive(uint agentId)
        {
            const bool alive = true;
            HealthModule healthModule = this.GetModuleFromAgentId<HealthModule>(agentId, ref _agentIdToHealhModule);
            // A missing HealthModule counts as not alive.
            return healthModule != null && healthModule.isAlive == alive;
        }

        private bool IsAbilityValid(uint agentId, string abilityBtName)
        {
            AbilityModule abilityModule = this.GetModuleFromAgentId<AbilityModule>(agentId, ref _agentIdToAbilityModule);
            if(abilityModule == null)
            {
                return false;
            }

            // An ability counts as valid when its usage limit has not been reached and its mode is
            // ACTIVE. An agent with no AbilityModule is never valid.
            return abilityModule.HasAbilityReachedUsageLimit(abilityBtName) == false && abilityModule.GetAbilityModeByBtName(abilityBtName) == Enum.AbilityModeEnum.ACTIVE;
        }
    }
}
