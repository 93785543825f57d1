/*
 * Runs after a wave's soldiers are cleaned up and picks the next step: another soldier setup or
 * the end of the battle.
 */
using CyneTor.Enum;
using CyneTor.Model;
using RenleTia;

namespace CyneTor.Type
{
    public class CleanWaveBattleState : AbstractBattleState
    {
        private BattleModel _battleModel;

        public CleanWaveBattleState() { }

        public override BattleStateEnum id
        {
            get { return BattleStateEnum.CLEAN_WAVE; }
        }

        protected override void Bind()
        {
            base.Bind();

            _battleModel = this.GetModel<BattleModel>();
            _battleModel.soldiersCleaned.Bind(OnSoldiersCleaned);
        }

        protected override void Unbind()
        {
            base.Unbind();

            _battleModel.soldiersCleaned.Unbind(OnSoldiersCleaned);
        }

        private void OnSoldiersCleaned()
        {
            // Ends when no wave is left, or when a wave other than the first was lost. For
            // example, waveIndex 2 with battleWon false goes to BATTLE_END, while waveIndex 0 with
            // waves left goes back to SOLDIER_SETUP.
            bool goToBattleEnd = _battleModel.hasNoWaveLeft || (_battleModel.waveIndex != 0 && !_battleModel.battleWon);
            Complete(goToBattleEnd ? BattleStateEnum.BATTLE_END : BattleStateEnum.SOLDIER_SETUP);
        }

        protected override void Complete(BattleStateEnum state)
        {
            if (state == BattleStateEnum.BATTLE_END)
            {
                // The model receives the battle result before the change-state event is
                // dispatched.
                _battleModel.End(_battleModel.battleWon);
            }

            base.Complete(state);
        }
    }
}
