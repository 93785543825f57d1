/*
 * Keeps the CAN_SHOOT tag on an agent in step with its weapon. The WeaponModule is bound at once
 * if present, or when moduleAdded delivers it. For weapons that allow moving while shooting, the
 * tag follows weapon activation alone. For other weapons the tag also needs pace id 0, so pace
 * changes are watched too. Dispose unbinds all three handlers.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.AiModule;
using CyneTor.Helper;

namespace CyneTor.AI.Watcher
{
	public class CanShootWatcher : AbstractArchetypePropertyWatcher
	{
		public CanShootWatcher() { }

		public override AbstractArchetypePropertyWatcher Clone()
		{
			return new CanShootWatcher();
		}

		protected override void Initialize(Environment environment, Agent agent)
		{
			WeaponModule weaponModule = agent.GetModule<WeaponModule>();

			if (weaponModule == null)
			{
				agent.moduleAdded.Bind(ModuleAddedHandler);
			}
			else
			{
				BindWeaponModule(weaponModule);
			}
		}

		private void ModuleAddedHandler(Agent agent, AbstractModule module)
		{
			if (module is WeaponModule)
			{
				BindWeaponModule(module as WeaponModule);
				// Unbinding after the first WeaponModule stops later modules from binding the
				// handlers again.
				agent.moduleAdded.Unbind(ModuleAddedHandler);
			}
		}

		private void BindWeaponModule(WeaponModule weaponModule)
		{
			// Pace is tracked only for weapons that cannot fire on the move, since only those need
			// it.
			if (!weaponModule.weapon.canMoveWhileShoot)
			{
				weaponModule.owner.GetModule<LocomotionModule>().paceChanged.Bind(PaceChangedHandler);
			}
			weaponModule.weaponActivationChanged.Bind(WeaponActivationChangedHandler);
		}

		private void WeaponActivationChangedHandler(WeaponModule weaponModule, bool activated)
		{
			if (weaponModule.weapon.canMoveWhileShoot)
			{
				if (!activated) RemoveTag(weaponModule.owner, TagHelper.CAN_SHOOT);
				else AddTag(weaponModule.owner, TagHelper.CAN_SHOOT);
			}
			else
			{
				// Example: activated with pace id 2 neither adds nor removes the tag, so the
				// earlier state stands.
				if (!activated) RemoveTag(weaponModule.owner, TagHelper.CAN_SHOOT);
				else if (weaponModule.owner.GetModule<LocomotionModule>().currentPace.paceId == 0) AddTag(weaponModule.owner, TagHelper.CAN_SHOOT);
			}
		}

		/// <summary>
		/// Bound only for weapons that can't move while shooting. Pace 0 with the weapon active
		/// adds the tag, and any other pace or inactive weapon removes it.
		/// </summary>
		private void PaceChangedHandler(LocomotionModule locomotionModule, Fentanor.Type.Pace pace)
		{
			// Can't shoot while moving
			if (pace.paceId == 0 && locomotionModule.owner.GetModule<WeaponModule>().weaponActivated)
			{
				AddTag(locomotionModule.owner, TagHelper.CAN_SHOOT);
				return;
			}
			RemoveTag(locomotionModule.owner, TagHelper.CAN_SHOOT);
		}

		public override void Dispose(Agent agent)
		{
			LocomotionModule locomotionModule = agent.GetModule<LocomotionModule>();

			if (agent.moduleAdded.HasCallback(ModuleAddedHandler))
			{
				agent.moduleAdded.Unbind(ModuleAddedHandler);
			}
			if (locomotionModule != null && locomotionModule.paceChanged.HasCallback(PaceChangedHandler))
			{
				locomotionModule.paceChanged.Unbind(PaceChangedHandler);
			}
			WeaponModule weaponModule = agent.GetModule<WeaponModule>();
			if (weaponModule != null && weaponModule.weaponActivationChanged.HasCallback(WeaponActivationChangedHandler))
			{
				weaponModule.weaponActivationChanged.Unbind(WeaponActivationChangedHandler);
			}
		}
	}
}
