/*
 * Keeps a RELOAD tag on an agent while its weapon needs reloading: an empty magazine adds the tag
 * and a completed reload removes it. Initialize binds both signals on the agent's WeaponModule, or
 * waits on moduleAdded until one appears. Dispose removes whichever subscriptions are in place.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.AiModule;
using CyneTor.Helper;

namespace CyneTor.AI.Watcher
{

    public class NeedReloadWatcher : AbstractArchetypePropertyWatcher
    {
        public NeedReloadWatcher() : base()
        {
        }

        public override AbstractArchetypePropertyWatcher Clone()
        {
            return new NeedReloadWatcher();
        }

        protected override void Initialize(Environment environment, Agent agent)
        {
            // With no WeaponModule yet, binding is deferred to the first WeaponModule added to the
            // agent.
            WeaponModule weaponModule = agent.GetModule<WeaponModule>();
            if (weaponModule != null)
            {
                agent.GetModule<WeaponModule>().magazineEmpty.Bind(MagazineEmptyHandler);
                agent.GetModule<WeaponModule>().reloaded.Bind(ReloadedHandler);
            }
            else
            {
                agent.moduleAdded.Bind(ModuleAddedHandler);
            }
        }

        void ModuleAddedHandler(Agent agent, AbstractModule module)
        {
            if (module is WeaponModule)
            {
                (module as WeaponModule).magazineEmpty.Bind(MagazineEmptyHandler);
                (module as WeaponModule).reloaded.Bind(ReloadedHandler);

                // Unbound after the first WeaponModule, so a later one is not bound.
                agent.moduleAdded.Unbind(ModuleAddedHandler);
            }
        }

        #region Handlers
        void MagazineEmptyHandler(WeaponModule weapon)
        {
            // The tag stays until the weapon's reloaded signal fires.
            AddTag(weapon.owner, Helper.TagHelper.RELOAD);
        }

        void ReloadedHandler(WeaponModule weaponModule)
        {
            RemoveTag(weaponModule.owner, Helper.TagHelper.RELOAD);
        }
        #endregion Handlers

        public override void Dispose(Agent agent)
        {
            if (agent.moduleAdded.HasCallback(ModuleAddedHandler))
            {
                agent.moduleAdded.Unbind(ModuleAddedHandler);
            }

            // Both handlers are bound together, so checking magazineEmpty alone decides whether to
            // unbind both.
            if (agent.GetModule<WeaponModule>() != null && agent.GetModule<WeaponModule>().magazineEmpty.HasCallback(MagazineEmptyHandler))
            {
                agent.GetModule<WeaponModule>().magazineEmpty.Unbind(MagazineEmptyHandler);
                agent.GetModule<WeaponModule>().reloaded.Unbind(ReloadedHandler);
            }
        }
    }
}
