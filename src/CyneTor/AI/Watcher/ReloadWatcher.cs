/*
 * Applies the blackboard update under the key AgentSetReload each time a watched weapon module
 * reports a reload. SetParams supplies the key before the base class reads its own parameters.
 */
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.Type;
using CyneTor.Type.Enum;
using Fentanor.AI.Core.Msa;
using System;
using Signal;


namespace CyneTor.AI.Watcher
{
	using CyneTor.AiModule;
	
	using UnityEngine;
	
	public class ReloadWatcher : AbstractAllSoldierHealthBlackboardWatcher<CyneTor.AiModule.WeaponModule>
	{

	    private static string KEY = "AgentSetReload";

		public ReloadWatcher ()
		{
		}

		public override AbstractArchetypePropertyWatcher Clone()
		{
			return new ReloadWatcher ();
		}

		protected override void SetParams()
		{
			_blackboardKey = KEY;
			base.SetParams();
		}
		
		protected override void BindSignals (CyneTor.AiModule.WeaponModule module)
		{
			if (module != null)
			{
                // The HasCallback guard keeps a repeated bind from adding the handler twice.
                if (!module.reloaded.HasCallback(OnReloaded))
                {
				    module.reloaded.Bind (OnReloaded);
                }
			}
		}

		protected override void UnbindSignals (CyneTor.AiModule.WeaponModule module)
		{
			if (module != null)
			{
				if(module.reloaded.HasCallback(OnReloaded))
					module.reloaded.Unbind (OnReloaded);
			}
		}

		private void OnReloaded(CyneTor.AiModule.WeaponModule module)
		{
			Apply (module);
		}
	}
}
