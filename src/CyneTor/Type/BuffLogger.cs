/*
 * Logs each buff an agent receives as a BuffLog, tagged with the buff category and the receiving
 * agent's team.
 */
using Fentanor.AI.Core.Msa;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Helper;
using AiModuleStatisticsModule = CyneTor.AiModule.StatModule;

namespace CyneTor.Type
{
    public class BuffLogger : AbstractLogger<AiModuleStatisticsModule>
    {
        public BuffLogger() : base()
        {
        }
        
        public override bool isMandatory
        {
            get { return true; }
        }

        public override int[] masks
        {
            get { return new int[] { 8, 2048 }; }
        }

        protected override void BindT1Signals(AiModuleStatisticsModule module)
        {
            // Because of the HasCallback guard, binding the same module twice subscribes only
            // once.
            if (!module.buffAdded.HasCallback(OnBuffAdded))
            {
                module.buffAdded.Bind(OnBuffAdded);
            }
        }

        protected override void UnbindT1Signals(AiModuleStatisticsModule module)
        {
            if (module.buffAdded.HasCallback(OnBuffAdded))
            {
                module.buffAdded.Unbind(OnBuffAdded);
            }
        }

        private void OnBuffAdded(AiModuleStatisticsModule buffmodule, Buff buff)
        {
            // Any team other than blue is red, so a red owner gives {8, 2, 10} and a blue one
            // gives {8, 1, 9}.
            int teamMask = buffmodule.owner.team.name == TeamHelper.BLUE ? 1 : 2;
            int[] classifiers = { 8, teamMask, 8 | teamMask };
            // The agent receiving the buff is recorded as the source id.
            BuffLog log = new BuffLog(classifiers, buffmodule.owner.id, buff.id);
            AddLog(log);
        }
    }
}
