/*
 * Waits for the battle model's soldiersReady signal, then completes toward START_WAVE. Both the
 * arena setup state and the clean-wave state can request this state.
 */
using RenleTia;

using CyneTor.Enum;
using CyneTor.Model;

namespace CyneTor.Type
{
    public class SoldierSetupBattleState : AbstractBattleState
    {
        private BattleModel _battleModel;

        public SoldierSetupBattleState()
        {
        }

        public override BattleStateEnum id
        {
            get { return BattleStateEnum.SOLDIER_SETUP; }
        }

        protected override void Bind()
        {
            base.Bind();

            _battleModel = this.GetModel<BattleModel>();
            // Subscribed only while the state is active; Complete unbinds it.
            _battleModel.soldiersReady.Bind(OnSoldiersInstantiated);
        }

        protected override void Unbind()
        {
            base.Unbind();

            _battleModel.soldiersReady.Unbind(OnSoldiersInstantiated);
        }

        private void OnSoldiersInstantiated()
        {
            Complete(BattleStateEnum.START_WAVE);
        }
    }
}
