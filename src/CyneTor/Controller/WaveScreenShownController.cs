/*
 * Passes the wave screen's shown state straight to the battle model's waveScreenShown signal.
 */
using RenleTia;
using Valmetec.Controller;
using CyneTor.Model;

namespace CyneTor.Controller
{
	public class WaveScreenShownController : AbstractController
	{
		private BattleModel _battleModel;

		public WaveScreenShownController ()
		{
		}

		public override void CreationComplete ()
		{
			_battleModel = AbstractContextAccessor.GetModel<BattleModel> (this);
		}

		public override void Reset ()
		{
		}

		public override void Execute ()
		{
			_battleModel.waveScreenShown.Execute ();
		}
	}
}
