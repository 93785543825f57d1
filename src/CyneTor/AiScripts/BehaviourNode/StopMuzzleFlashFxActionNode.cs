/*
 * Switches the current agent's weapon muzzle flashes off in Start; Step and Complete come from the
 * base, so the node finishes immediately.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;

namespace CyneTor.AiScripts.BehaviourNode
{
	public class StopMuzzleFlashFxActionNode : AbstractMuzzleFlashFxActionNode
	{
		public StopMuzzleFlashFxActionNode()
		{
		}

		public override AbstractBehaviourNode Clone()
		{
			return new StopMuzzleFlashFxActionNode();
		}

		public override void Start()
		{
			ActivateMuzzleFlashFx(false);
		}
	}
}
