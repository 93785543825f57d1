/*
 * Waits for the battle model's waveScreenShown signal after a wave ends, then completes toward
 * CLEAN_WAVE. The subscription exists only between Bind and the unbind done by Complete.
 */
using RenleTia;

using CyneTor.Enum;
using CyneTor.Model;

namespace CyneTor.Type
{
    public class EndWaveBattleState : AbstractBattleState
    {
        private BattleModel _battleModel;

        public EndWaveBattleState()
        {
        }

        public override BattleStateEnum id
        {
            get { return BattleStateEnum.END_WAVE; }
        }

        protected override void Bind()
        {
            base.Bind();

            _battleModel = this.GetModel<BattleModel>();
            _battleModel.waveScreenShown.Bind(OnWaveScreenShown);
        }

        protected override void Unbind()
        {
            base.Unbind();

            _battleModel.waveScreenShown.Unbind(OnWaveScreenShown);
        }

        private void OnWaveScreenShown()
        {
            Complete(BattleStateEnum.CLEAN_WAVE);
        }
    }
}
