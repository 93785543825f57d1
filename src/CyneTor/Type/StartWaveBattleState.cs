/*
 * Waits for the battle model's waveScreenEnded signal and then completes toward BATTLE_RUNNING.
 * The subscription lasts from Bind until Complete unbinds it.
 */
using RenleTia;

using CyneTor.Enum;
using CyneTor.Model;

namespace CyneTor.Type
{
	public class StartWaveBattleState : AbstractBattleState
	{
		private BattleModel _battleModel;

		public StartWaveBattleState()
		{
		}

		public override BattleStateEnum id
		{
			get { return BattleStateEnum.START_WAVE; }
		}

		protected override void Bind()
		{
			base.Bind();

			_battleModel = this.GetModel<BattleModel>();
			_battleModel.waveScreenEnded.Bind(OnWaveScreenEnded);
		}

		protected override void Unbind()
		{
			base.Unbind();

			_battleModel.waveScreenEnded.Unbind(OnWaveScreenEnded);
		}

		private void OnWaveScreenEnded()
		{
			Complete(BattleStateEnum.BATTLE_RUNNING);
		}
	}
}
