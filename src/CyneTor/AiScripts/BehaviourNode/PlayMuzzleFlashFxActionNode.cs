/*
 * Switches the current agent's weapon muzzle flashes on in Start, and off again on interruption or
 * termination, which Start binds before switching them on. Completion is inherited and immediate.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using CyneTor.AiSmartObject;
using CyneTor.Helper;

namespace CyneTor.AiScripts.BehaviourNode
{
	public class PlayMuzzleFlashFxActionNode : AbstractMuzzleFlashFxActionNode
	{
		public PlayMuzzleFlashFxActionNode()
		{
		}

		public override AbstractBehaviourNode Clone()
		{
			return new PlayMuzzleFlashFxActionNode();
		}

		public override void Start()
		{
			BindTreeInteruption();
			BindTreeTerminate();

			ActivateMuzzleFlashFx(true);
		}

		public override void Interrupt()
		{
			ActivateMuzzleFlashFx(false);
		}

		public override void Terminate()
		{
			ActivateMuzzleFlashFx(false);
		}
	}
}
