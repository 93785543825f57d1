/*
 * Asks the blur service for a blurred screenshot when a wave ends with no waves left. It unbinds
 * its battle state handler when destroyed.
 */
namespace CyneTor.View
{
	using Valmetec.View;

	using CyneTor.Enum;
	using CyneTor.Model;
	using CyneTor.Service;

	using UnityEngine;

	public class BlurBattleBackgroundView : AbstractView
	{
		private BlurService _blurService;
		private BattleModel _battleModel;

		public BlurBattleBackgroundView() { }

		public override void Initialize()
		{
			_blurService = GetService<BlurService>();
			_battleModel = WaitModel<BattleModel>();
		}

		public override void InitializationComplete()
		{
			_battleModel.battleStateChanged.Bind(OnBattleStateChanged);
		}

		private void OnDestroy()
		{
			// The null check covers an object destroyed before Initialize ran, and HasCallback
			// avoids unbinding a handler that was never bound.
			if(_battleModel != null && _battleModel.battleStateChanged.HasCallback(OnBattleStateChanged))
			{
				_battleModel.battleStateChanged.Unbind(OnBattleStateChanged);
			}
		}

		private void OnBattleStateChanged(BattleStateEnum state)
		{
			if(state == BattleStateEnum.END_WAVE && _battleModel.hasNoWaveLeft)
			{
				_blurService.BlurScreenshot();
			}
		}
	}
}
