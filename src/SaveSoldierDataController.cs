/*
 * Saves an agent's current health in the battle model's save data, keyed by the name of the
 * agent's GameObject, whenever an agent event arrives.
 */
using Fentanor.AI.Core.Msa;
using RenleTia;
using Valmetec.Controller;
using CyneTor.AiModule;
using CyneTor.Event;
using CyneTor.Model;
using CyneTor.Type;

public class SaveSoldierDataController : AbstractController
{
	private BattleModel _battleModel;

	public SaveSoldierDataController ()
	{
	}

	public override void CreationComplete ()
	{
		_battleModel = AbstractContextAccessor.GetModel<BattleModel> (this);
	}

	public override void Execute ()
	{
		Agent agent = GetEvent<AgentEvent> ().targetAgent;

		HealthModule healthModule = agent.GetModule<HealthModule> ();
		// Agents without a HealthModule are skipped.
		if (healthModule != null) {
			// A new record replaces any earlier one under the same name, so only health carries
			// over.
			_battleModel.agentNameToSoldierSaveData [agent.actor.gameObject.name] = new SoldierSaveData ();
			_battleModel.agentNameToSoldierSaveData [agent.actor.gameObject.name].health = healthModule.health;
		}
	}

	public override void Reset ()
	{
	}
}
