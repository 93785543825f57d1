/*
 * Records each agent's soldier configuration once: it watches the blackboard for the soldier key,
 * logs the stored SoldierConfig with the owner's team, and then stops listening.
 */
using Fentanor.AI.Core.Msa;
using CyneTor.Enum;
using CyneTor.Helper;
using AiModuleBlackboardModule = Fentanor.AI.Core.Msa.Module.BlackboardModule;

namespace CyneTor.Type
{
    public class SoldierConfigLogger : AbstractLogger<AiModuleBlackboardModule> 
    {
        public SoldierConfigLogger() : base()
        {
        }

        public override bool isMandatory
        {
            get { return true; }
        }

        public override int[] masks
        {
            get { return new int[] { 128 }; }
        }

        protected override void BindT1Signals(AiModuleBlackboardModule blackboardModule)
        {
            blackboardModule.changed.Bind(OnBlackboardModuleChanged);
        }

        protected override void UnbindT1Signals(AiModuleBlackboardModule blackboardModule)
        {
            // Nothing is unbound here, because the change handler removes itself once the soldier
            // key has been logged.
            return;
        }
        
        private void OnBlackboardModuleChanged(AiModuleBlackboardModule blackboardModule, string key)
        {
            if (key == BlackboardHelper.SOLDIER)
            {
                int teamMask = blackboardModule.owner.team.name == TeamHelper.BLUE ? 1 : 2;
                int[] classifiers = { 128, teamMask };
                AddLog(new SoldierConfigLog(classifiers, blackboardModule.owner.id, blackboardModule.data.Get<SoldierConfig>(key)));
                // Because the handler unbinds after the first soldier entry, later changes to that
                // key are not logged for this module.
                blackboardModule.changed.Unbind(OnBlackboardModuleChanged);
            }
        }
    }
}
