/*
 * Shared base for the play and stop muzzle-flash nodes. ActivateMuzzleFlashFx goes from the
 * current agent's SmartObjectModule to its current weapon-layer smart object and that object's
 * WeaponSmartObjectComponent, then switches the muzzle flashes on or off. Step does nothing and
 * Complete always returns true.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AI.BehaviourNode;
using CyneTor.AiModule;
using CyneTor.AiSmartObject;
using CyneTor.Helper;

namespace CyneTor.AiScripts.BehaviourNode
{
	public abstract class AbstractMuzzleFlashFxActionNode : AbstractGenericActionNode<SmartObjectModule>
	{
		protected AbstractMuzzleFlashFxActionNode()
		{
		}

		protected void ActivateMuzzleFlashFx(bool active)
		{
			SmartObjectModule soModule;
			GetModuleFromAgent(_currentAgent, out soModule);

			// Each missing link in this chain ends the call without error.
			if (soModule != null)
			{
				// Fetch the weapon smart object component and toggle its muzzle flash fx.
				SmartObject weapon = soModule.GetCurrentSmartObject(SmartObjectHelper.WEAPON_LAYER);
				if (weapon != null)
				{
					WeaponSmartObjectComponent weaponComp = weapon.GetComponent<WeaponSmartObjectComponent>();
					if (weaponComp != null)
					{
						weaponComp.ActivateMuzzleFlashes(active);
					}
				}
			}
		}

		public override void Step()
		{
		}

		public override bool Complete()
		{
			return true;
		}
	}
}
