/*
 * Counts ready signals and fires the battle model's soldiersReady signal once two teams have
 * reported.
 */
using RenleTia;
using Valmetec.Controller;
using CyneTor.Model;

namespace CyneTor.Controller
{
	public class TroopReadyController : AbstractController
	{
		private BattleModel _battleModel;
		private int _teamReadiedCount;
		private readonly int TEAM_NEEDED = 2;

		public TroopReadyController ()
		{
		}

		public override void CreationComplete ()
		{
			_battleModel = AbstractContextAccessor.GetModel<BattleModel> (this);
		}

		public override void Execute ()
		{
			// The count is kept across Execute calls, and Reset does not clear it.
			_teamReadiedCount++;

			if (_teamReadiedCount == TEAM_NEEDED) {
				// Zeroed before firing, so the next battle starts counting again.
				_teamReadiedCount = 0;
				_battleModel.soldiersReady.Execute ();
			}
		}

		public override void Reset ()
		{
		}
	}
}
