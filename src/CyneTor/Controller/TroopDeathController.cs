/*
 * Ends a wave when a team's troop is wiped out. It pauses the battle timer, puts agents to sleep,
 * and clears cover and out-of-cover registrations. It then decides the result from which team
 * died, notifies the orders model and ends the wave. The environment is cached in
 * CreationComplete.
 */
using System;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.Tag;
using RenleTia;
using Valmetec.Controller;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using Environment = Fentanor.AI.Core.Msa.Environment;

namespace CyneTor.Controller
{
	public class TroopDeathController : AbstractController
	{
		private BattleModel _battleModel;
		private OrdersModel _ordersModel;
		private Environment _environment;

		public TroopDeathController ()
		{
		}

		public override void CreationComplete ()
		{
			_battleModel = AbstractContextAccessor.GetModel<BattleModel> (this);
			_ordersModel = AbstractContextAccessor.GetModel<OrdersModel> (this);

			_environment = EnvironmentManager.instance.GetEnvironment (0);
		}

		public override void Execute ()
		{
			// The event names the team that died, not the winner.
			string team = GetEvent<BattleTeamEvent> ().team;

			// Pausing here lets the next wave resume the same timer instead of creating a new one.
			_battleModel.timer.Pause ();

			var agents = _environment.agents;
			foreach (var agent in agents) {
				var archetypeModule = agent.GetModule<ArchetypeModule> ();
				if (archetypeModule != null) {
					archetypeModule.AddTag (TagHelper.SLEEP);
				}
			}

			// Remove hidden agent
			var smartObjects = _environment.GetSmartObjectsByLayer (CoverHelper.COVER_KEY);
			for (int i = 0; i < smartObjects.Count; i++) {
				if (smartObjects [i].data.ContainKey<Agent> (CoverHelper.DATA_KEY_HIDDEN_AGENT)) {
					smartObjects [i].data.Remove<Agent> (CoverHelper.DATA_KEY_HIDDEN_AGENT);
				}
			}

			// Remove all agent registered
			var outOfCoverSmartObjects = _environment.GetSmartObjectsByLayer (OutOfCoverHelper.COVER_KEY);
			for (int i = 0; i < outOfCoverSmartObjects.Count; i++) {
				outOfCoverSmartObjects [i].GetComponent<AiSmartObject.OutOfCoverSmartObjectComponent> ().RegisterAgent (null);
			}

			// Only a blue death counts as a loss; any other team name counts as a win.
			if (team == TeamHelper.BLUE) {
				_battleModel.battleWon = false;
			} else {
				_battleModel.battleWon = true;
			}

			// The orders model is told before EndWave runs.
			_ordersModel.OnWaveEnded ();

			_battleModel.EndWave ();
		}

		public override void Reset ()
		{
		}
	}
}
