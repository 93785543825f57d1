/*
 * Base class for the battle effect views. It gets the BattleModel in Initialize, then in
 * InitializationComplete forwards START_WAVE to OnBattleReady and END_WAVE to OnBattleEnded,
 * ignoring all other states.
 */
using Fentanor.AI.Core.Msa;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Type;

namespace CyneTor.View {
    public abstract class SF_AbstractFxView : AbstractFxView {
        protected BattleModel _battleModel;

        protected abstract void OnBattleReady();
        protected abstract void OnBattleEnded();

        public override void Initialize() {
            base.Initialize();

            _battleModel = WaitModel<BattleModel>();
        }

        public override void InitializationComplete() {
            _battleModel.battleStateChanged.Bind(OnBattleStateChanged);
            // A view that finishes initializing after the wave has started still gets its
            // OnBattleReady call.
            if(_battleModel.battleState == BattleStateEnum.START_WAVE) {
                OnBattleStateChanged(BattleStateEnum.START_WAVE);
            }
        }

        protected override void OnDestroy() {
            base.OnDestroy();

            if(_battleModel != null && _battleModel.battleStateChanged.HasCallback(OnBattleStateChanged)) {
                _battleModel.battleStateChanged.Unbind(OnBattleStateChanged);
            }
        }

        /// <summary>
        /// Builds a new set from the environment's agents and filters it to the soldier job and,
        /// when the name is non-empty, to that team. Returns null when there is no environment.
        /// </summary>
        protected AgentSet GetSoldiers(string teamName = null) {
            if(_environment != null) {
                AgentSet agents = new AgentSet(_environment.agents);
                if(string.IsNullOrEmpty(teamName)) {
                    return agents.Where(a => a.job.name == JobHelper.SOLDIER);
                } else {
                    return agents.Where(a => a.job.name == JobHelper.SOLDIER && string.Compare(a.team.name, teamName) == 0);
                }
            }

            return null;
        }

        private void OnBattleStateChanged(BattleStateEnum battleState) {
            if(battleState == BattleStateEnum.START_WAVE) {
                OnBattleReady();
            } else if(battleState == BattleStateEnum.END_WAVE) {
                OnBattleEnded();
            }
        }
    }
}
