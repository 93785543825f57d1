/*
 * Cancels the most recent still-channeling ability found in the node's filtered game logs.
 * Complete asks GetLastChannelingAbility for the newest log that is not stashed, whose source
 * agent still exists and whose state is CHANNELING. It then cancels that ability by its btName on
 * the source agent's AbilityModule; with no such log the node fails. The classifier limits the
 * logs to one team's ability entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using CyneTor.Helper;
using CyneTor.Type;


namespace CyneTor.AI.BehaviourNode
{
    public class CancelLastChannelingAbilityActionNode : AbstractLogActionNode
    {
		private Dictionary<uint, AbilityModule> _agentIdToAbilityModule = new Dictionary<uint, AbilityModule>();

        public override AbstractBehaviourNode Clone()
        {
            return new CancelLastChannelingAbilityActionNode();
        }

        protected override int classifier
        {
            // Picks the blue mask when the targeted team is BLUE and the red mask for any other
            // value, then ORs in the ability mask.
            get { return (_targetedTeamName == TeamHelper.BLUE ? _TEAM_BLUE_MASK : _TEAM_RED_MASK) | _ABILITY_MASK; }
        }     

        public override void Step() { }

        public override bool Complete()
		{
			AbilityLog log = GetLastChannelingAbility();
            if (log == null)
            {
                Fail();
                return false;
            }

			AbilityModule abilityModule = GetModuleFromAgent<AbilityModule>(GetLogAgent(log.sourceId), ref _agentIdToAbilityModule);
			abilityModule.Cancel(log.btName);

			return true;
		}

        public AbilityLog GetLastChannelingAbility()
        {
            if (_logs == null)
            {
                return null;
            }

            AbilityLog log = null;
            int logsCount = _logs.Count;
            // Walks _logs from its last entry down to the first. log is reset to null on every
            // rejected entry, so the method returns null when nothing matches.
            for (int i = logsCount - 1; i >= 0; --i)
            {
                log = (AbilityLog)_gameLoggerModel.data.all[_logs[i]];
                if (log.isStashed)
                {
                    log = null;
                    continue;
                }

                Agent agent = _environment.GetAgentById(log.sourceId);
                if (agent == null)
                {
                    log = null;
                    continue;
                }

                if (log.state == Enum.AbilityStateEnum.CHANNELING)
                {
                    break;
                }

                log = null;
            }
            return log;
        }

	}
}
