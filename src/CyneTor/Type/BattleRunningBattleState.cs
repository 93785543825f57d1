/*
 * Active while a wave is fought: it listens to the battle model's waveEnded signal and completes
 * toward END_WAVE when it fires. Completing also removes the listener.
 */
using RenleTia;

using CyneTor.Enum;
using CyneTor.Model;

namespace CyneTor.Type
{
    public class BattleRunningBattleState : AbstractBattleState
    {
        private BattleModel _battleModel;

        public BattleRunningBattleState()
        {
        }

        public override BattleStateEnum id
        {
            get { return BattleStateEnum.BATTLE_RUNNING; }
        }

        protected override void Bind()
        {
            base.Bind();

            // The model is fetched here, so Unbind relies on Bind having run first.
            _battleModel = this.GetModel<BattleModel>();
            _battleModel.waveEnded.Bind(OnWaveEnded);
        }

        protected override void Unbind()
        {
            base.Unbind();

            _battleModel.waveEnded.Unbind(OnWaveEnded);
        }

        private void OnWaveEnded()
        {
            Complete(BattleStateEnum.END_WAVE);
        }
    }
}
