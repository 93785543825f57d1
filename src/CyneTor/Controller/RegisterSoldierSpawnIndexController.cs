/*
 * Records which spawn index each agent id came from, in the battle model, as RegisterSpawnEvents
 * arrive.
 */
using RenleTia;
using Valmetec.Controller;
using Valmetec.Model;
using CyneTor.Event;
using CyneTor.Model;
using CyneTor.Type;

namespace CyneTor.Controller
{
	public class RegisterSoldierSpawnIndexController : AbstractController
	{
		private BattleModel _battleModel;

		public RegisterSoldierSpawnIndexController ()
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
			RegisterSpawnEvent e = GetEvent<RegisterSpawnEvent> ();
			// A second event for the same agent id replaces the earlier index.
			_battleModel.agentIdToSpawnIndex [e.agentId] = e.spawnIndex;
		}
	}
}
