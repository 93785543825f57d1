/*
 * When an agent's event arrives, stores zero health in the battle save data for agents on the blue
 * team.
 */
using Fentanor.AI.Core.Msa;
using RenleTia;
using Valmetec.Controller;
using CyneTor.AiModule;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Type;

namespace CyneTor.Controller
{
	public class RemoveDeadAgentController : AbstractController
	{
		private BattleModel _battleModel;

		public RemoveDeadAgentController ()
		{
		}

		public override void CreationComplete ()
		{
			_battleModel = AbstractContextAccessor.GetModel<BattleModel> (this);
		}

		public override void Execute ()
		{
			Agent agent = GetEvent<AgentEvent> ().targetAgent;
			// Agents on any other team are left out of the save data.
			if (agent.team.name == TeamHelper.BLUE) {
				// A fresh record replaces any earlier one under the same GameObject name, so only
				// health is set and the other fields keep their defaults.
				_battleModel.agentNameToSoldierSaveData [agent.actor.gameObject.name] = new SoldierSaveData ();
				_battleModel.agentNameToSoldierSaveData [agent.actor.gameObject.name].health = 0;
			}
		}

		public override void Reset ()
		{
		}
	}
}
