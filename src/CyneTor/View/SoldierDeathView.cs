/*
 * Plays the death effect on a soldier when it is killed. At each wave start the killed event of
 * every soldier is bound; each kill unbinds that soldier and plays the effect owned by it, and the
 * end of the wave releases the effect.
 */
using Fentanor.AI.Core.Msa;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.UnityComponent.FX;

namespace CyneTor.View {
    public sealed class SoldierDeathView : SF_AbstractFxView {
        private static FxEnum DEATH_FX = FxEnum.DEATH_01;

        protected override void OnDestroy() {
            base.OnDestroy();

            // Includes soldiers of every team, matching the set that OnBattleReady binds.
            AgentSet blueAgents = GetSoldiers();
            if(blueAgents != null) {
                foreach(Agent blueAgent in blueAgents) {
                    HealthModule healthModule = blueAgent.GetModule<HealthModule>();
                    if(healthModule != null && healthModule.killed.HasCallback(OnSoldierKilled)) {
                        healthModule.killed.Unbind(OnSoldierKilled);
                    }
                }
            }
        }

        protected override void OnBattleReady() {
            AgentSet soldierAgents = GetSoldiers();
            foreach (Agent soldierAgent in soldierAgents) {
                HealthModule healthModule = soldierAgent.GetModule<HealthModule>();
                healthModule.killed.Bind(OnSoldierKilled);
            }
        }

        protected override void OnBattleEnded() {
            ReleaseFxBehaviour(DEATH_FX);
        }

        private void OnSoldierKilled(HealthModule healthModule) {
            // Unbinding first means each binding plays the effect at most once per soldier.
            healthModule.killed.Unbind(OnSoldierKilled);
            PlayInGameFxBehaviour(DEATH_FX, owner: healthModule.owner);
        }
    }
}
