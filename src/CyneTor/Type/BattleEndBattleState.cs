/*
 * Last battle state: on Start it runs a 0.2 second timer, and when that timer stops it disposes it
 * and completes toward OUT_OF_BATTLE.
 */
using Valmetec.Type;

using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;

namespace CyneTor.Type
{
	public class BattleEndBattleState : AbstractBattleState
	{
		/// <summary>
		/// Created once per instance, at construction.
		/// </summary>
		private Timer _timer = new Timer(0.2f, false);

		public BattleEndBattleState()
		{
		}

		public override BattleStateEnum id
		{
			get { return BattleStateEnum.BATTLE_END; }
		}

		public override void Start()
		{
			base.Start();

			_timer.stopped.Bind(WaitAFrameAndChangeState);

			//Add a delay so agents can finish their animations (Dead)
			_timer.Start();
		}

		private void WaitAFrameAndChangeState(Timer obj)
		{
			_timer.Dispose();

			Complete(BattleStateEnum.OUT_OF_BATTLE);
		}
	}
}
