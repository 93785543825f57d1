/*
 * Applies the blackboard update under the key SoldierHealed when a health change has a positive
 * lastDamageDelta.
 */
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.AI.Core.Msa;
using Fentanor.Collection;
using CyneTor.Type.Enum;
using Signal;


namespace CyneTor.AI.Watcher
{
	using CyneTor.AiModule;
	
	using UnityEngine;
	
	public class SoldierHealedWatcher : AbstractAllSoldierHealthBlackboardWatcher
	{

	    private static string KEY = "SoldierHealed";

		public SoldierHealedWatcher ()
		{
		}
		public override AbstractArchetypePropertyWatcher Clone()
		{
			return new SoldierHealedWatcher ();
		}
		protected override void SetParams()
		{
			_blackboardKey = KEY;
			base.SetParams();
		}

		protected override void HealthChangedHandler (HealthModule module)
		{
			// A delta of zero or below is ignored, so only positive changes reach Apply.
			if (module.lastDamageDelta > 0)
				Apply (module);
		}
	}
}
