/*
 * Logs when an agent acquires a target, as a TargetLog naming the agent and its new target;
 * clearing a target is not logged.
 */
using Fentanor.AI.Core.Msa;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Helper;
using AiModuleTargetModule = CyneTor.AiModule.TargetModule;

namespace CyneTor.Type
{
    public class TargetLogger : AbstractLogger<AiModuleTargetModule>
    {
        public TargetLogger() : base()
        {
        }

        public override int[] masks
        {
            get { return new int[] { 256 }; }
        }

        public override bool isMandatory
        {
            // This logger is optional, unlike the ability, buff, health, soldier config and status
            // loggers.
            get { return false; }
        }

        protected override void BindT1Signals(AiModuleTargetModule module)
        {
            module.targetAgentChanged.Bind(OnTargetChange);
        }

        protected override void UnbindT1Signals(AiModuleTargetModule module)
        {
            module.targetAgentChanged.Unbind(OnTargetChange);
        }

        private void OnTargetChange(AiModuleTargetModule module)
        {
            // No target
            if(module.targetAgent == null)
            {
                return;
            }

            // Target assigned
            int teamMask = module.owner.team.name == TeamHelper.BLUE ? 1 : 2;
            // The team bit comes from the agent choosing the target: {256, 1} for blue and {256,
            // 2} otherwise.
            int[] classifiers = { 256, teamMask };
            // The owner goes in as the source and the target's id as the target.
            AddLog(new TargetLog(classifiers, module.owner.id, module.targetAgent.id));
        }
    }
}
