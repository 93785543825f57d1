/*
 * Copies to the acting agent the duplicable buffs that other agents hold and that the logs report,
 * using each log at most once per agent. Complete scans the logs from the last entry to the first.
 * Each buff still held by its source is copied under a fresh id, and the highest log id seen
 * becomes the agent's copy index, so the next run skips everything up to it. SetParams chooses
 * whether buffs, debuffs or both are copied.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Type;
using System.Collections.Generic;

namespace CyneTor.AI.BehaviourNode
{
    public class CopyBuffsFromLogsActionNode : AbstractLogActionNode
    {
        /// <summary>
        /// Combines a team bit, 1 for blue and 2 otherwise, with 8, the same bit each log must
        /// carry below. For blue this gives 9.
        /// </summary>
        protected override int classifier => (_targetedTeamName == TeamHelper.BLUE ? 1 : 2) | 8;

        /// <summary>
        /// For each acting agent, the highest log id already scanned; logs at or below it are never
        /// copied again.
        /// </summary>
        private Dictionary<uint, uint> _agentIdToCopyIndex = new Dictionary<uint, uint>();
        private Dictionary<uint, StatModule> _agentIdToStat = new Dictionary<uint, StatModule>();
        private BuffEnum _buffType;

        public override Fentanor.AI.Core.Msa.Module.AbstractBehaviourNode Clone()
        {
            return new CopyBuffsFromLogsActionNode();
        }

        public override void SetParams()
        {
            base.SetParams();

            _buffType = BuffEnum.ALL;
            if (ParametersExist(1) && HasData<bool>(GetParametersSymbol(1)))
                _buffType = AccessData<bool>(GetParametersSymbol(1)) ? BuffEnum.BUFF : BuffEnum.DEBUFF;
        }

        public override void Step()
        {
        }

        public override bool Complete()
        {
            StatModule statModule = GetModuleFromAgent(currentAgent, ref _agentIdToStat);

            CopyHistorics(statModule);
            return true;
        }

        private void CopyHistorics(StatModule statModule)
        {
            if (!_agentIdToCopyIndex.ContainsKey(currentAgent.id))
                _agentIdToCopyIndex[currentAgent.id] = 0;

            uint currentCopyIndex = _agentIdToCopyIndex[currentAgent.id];
            uint newCopyIndex = currentCopyIndex;

            Buff buff = null;

            for (int k = _logs.Count - 1; k >= 0; k--)
            {
                if (!_gameLoggerModel.data.all[_logs[k]].HasClassifier(8))
                    continue;

                BuffLog log = _gameLoggerModel.data.all[_logs[k]] as BuffLog;

                if (log.isStashed)
                    continue;

                StatModule statModuleToCopyBuff = GetModuleFromAgentId(log.sourceId, ref _agentIdToStat);

                // The copy index advances for every unstashed log with bit 8, even one whose buff
                // is gone or fails the checks, so such logs are never retried.
                if (log.id > newCopyIndex)
                    newCopyIndex = log.id;

                if (statModuleToCopyBuff == null || !statModuleToCopyBuff.buffIdToBuff.ContainsKey(log.buffId))
                    continue;

                buff = new Buff(statModuleToCopyBuff.buffIdToBuff[log.buffId]);

                if (!IsBuffValidForCopy(log, buff, currentCopyIndex))
                    continue;

                // The copy is added as not duplicable, so IsBuffValidForCopy rejects it as a
                // source for further copies.
                statModule.AddBuff(Buff.GetNextId(), buff.statIndex, buff.statFlatValue, buff.statPercentValue, buff.duration, buff.isRemovable, false);
            }

            _agentIdToCopyIndex[currentAgent.id] = newCopyIndex;
        }

        private bool IsBuffValidForCopy(BuffLog log, Buff buff, uint copyIndex)
        {
            if (log.id <= copyIndex)
                return false;

            if (log.sourceId == currentAgent.id)
                return false;

            // The equality checks are evaluated left to right. With BUFF selected, a debuff gives
            // (false != true) and is rejected; with DEBUFF selected, a plain buff gives (true !=
            // false) and is rejected.
            if (_buffType != BuffEnum.ALL && _buffType == BuffEnum.DEBUFF != buff.isDebuff)
                return false;

            if (!buff.isDuplicable)
                return false;

            return true;
        }
    }
}
