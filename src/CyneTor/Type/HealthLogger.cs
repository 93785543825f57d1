/*
 * Turns health module signals into log entries. Each health change becomes a HealthChangeLog with
 * the damage delta, and each kill becomes a KillLog; both name the affected agent and the agent
 * that caused it. Events whose origin id is uint.MaxValue are skipped.
 */
using Fentanor.AI.Core.Msa;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Helper;

namespace CyneTor.Type
{
    public class HealthLogger : AbstractLogger<HealthModule>
    {

        public HealthLogger() : base()
        {
        }

        public override bool isMandatory
        {
            get { return true; }
        }

        public override int[] masks
        {
            get { return new int[] { 32, 1024, 64 }; }
        }

        protected override void BindT1Signals(HealthModule healthModule)
        {
            if (!healthModule.healthChanged.HasCallback(HealthChangedHandler))
            {
                healthModule.healthChanged.Bind(HealthChangedHandler);
            }

            if (!healthModule.killed.HasCallback(KilledHandler))
            {
                healthModule.killed.Bind(KilledHandler);
            }
        }

        protected override void UnbindT1Signals(HealthModule healthModule)
        {
            if (healthModule.healthChanged.HasCallback(HealthChangedHandler))
            {
                healthModule.healthChanged.Unbind(HealthChangedHandler);
            }

            if (healthModule.killed.HasCallback(KilledHandler))
            {
                healthModule.killed.Unbind(KilledHandler);
            }
        }

        private void HealthChangedHandler(HealthModule healthModule)
        {
            // Changes whose origin id is uint.MaxValue are not logged.
            if (healthModule.lastOriginAgentId == uint.MaxValue)
            {
                return;
            }

            int teamMask = healthModule.owner.team.name == TeamHelper.BLUE ? 1 : 2;
            // Holds only the health category and the owner's team bit, {32, 1} for blue and {32,
            // 2} otherwise; unlike the buff and ability logs, it has no combined value.
            int[] classifiers = { 32, teamMask };
            // The owner is passed as the source and the origin agent as the target.
            AddLog(new HealthChangeLog(classifiers, healthModule.owner.id, healthModule.lastOriginAgentId, healthModule.lastDamageDelta));
        }

        private void KilledHandler(HealthModule healthModule)
        {
            if (healthModule.lastOriginAgentId == uint.MaxValue)
            {
                return;
            }

            int teamMask = healthModule.owner.team.name == TeamHelper.BLUE ? 1 : 2;
            // Same shape with the kill category, for example {64, 2} for a red owner.
            int[] classifiers = { 64, teamMask };
            AddLog(new KillLog(classifiers, healthModule.owner.id, healthModule.lastOriginAgentId));
        }
    }
}
