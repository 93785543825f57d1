using System.Collections.Generic;
using RenleTia;
using Valmetec.Controller;
using CyneTor.Event;
using CyneTor.Model;

namespace CyneTor.Controller
{
	/// <summary>
	/// Waits for two team-cleaned reports and then fires the battle model's soldiersCleaned signal.
	/// </summary>
	public class TeamCleanedController : AbstractController
	{
		private BattleModel _battleModel;
		/// <summary>
		/// The list is kept across Execute calls, and Reset leaves it alone.
		/// </summary>
		private List<string> _teamCleaned = new List<string> ();

		public TeamCleanedController ()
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
			BattleTeamEvent te = GetEvent<BattleTeamEvent> ();
			// Team names are not checked for repeats, so the same team reported twice also reaches
			// the count of two.
			_teamCleaned.Add (te.team);

			if (_teamCleaned.Count == 2) {
				// Emptied before firing, so the next pair is counted from zero.
				_teamCleaned.Clear ();
				_battleModel.soldiersCleaned.Execute ();
			}
		}
	}
}
