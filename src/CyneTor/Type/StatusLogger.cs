/*
 * Logs every status applied to an agent and attributes it to the agent that caused it, or to that
 * agent's parent when the origin has a family module. _agentIdToFamilyModule caches the family
 * module lookup per origin agent.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Helper;
using AiModuleStatusModule = CyneTor.AiModule.StatusModule;
using AiModuleFamilyModule = CyneTor.AiModule.FamilyModule;

namespace CyneTor.Type
{
    public class StatusLogger : AbstractLogger<AiModuleStatusModule>
    {
        private Dictionary<uint, AiModuleFamilyModule> _agentIdToFamilyModule = new Dictionary<uint, AiModuleFamilyModule>();

        public StatusLogger() : base()
        {
        }

        public override bool isMandatory
        {
            get { return true; }
        }

        public override int[] masks
        {
            get { return new int[] { 16 }; }
        }

        protected override void BindT1Signals(AiModuleStatusModule statusModule)
        {
            statusModule.statusAdded.Bind(OnStatusAdded);
        }

        protected override void UnbindT1Signals(AiModuleStatusModule statusModule)
        {
            statusModule.statusAdded.Unbind(OnStatusAdded);
        }

        private void OnStatusAdded(AiModuleStatusModule statusModule, StatusEnum statusEnum, float duration)
        {
            Status status = statusModule.statuses[statusEnum];
            uint agentId = status.originAgentId;
            // The lookup result is cached per origin id, null included, so each origin agent is
            // queried only once.
            var familyModule = GetModuleFromAgent(status.originAgent, ref _agentIdToFamilyModule);

            if (familyModule != null)
            {
                agentId = familyModule.parentId;
            }

            // The team bit comes from the agent receiving the status, while the logged id is the
            // origin or its parent. For example, a status from a blue agent onto a red one logs
            // {16, 2}.
            int teamMask = statusModule.owner.team.name == TeamHelper.BLUE ? 1 : 2;
            int[] classifiers = { 16, teamMask };
            AddLog(new StatusLog(classifiers, agentId  , statusEnum, duration));
        }
    }
}
