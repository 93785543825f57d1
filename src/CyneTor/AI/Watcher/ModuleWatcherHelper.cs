/*
 * Base for helpers that relay a module's data changes through _moduleDataChanged along with
 * _agent. A subclass waits for a module of type T with ModuleAddedHandler or passes one to
 * BindModule directly; UnbindModule undoes the binding. Only HealthModule is handled: its health
 * changes are forwarded and the current state is sent once when binding.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.Collection;
using Signal;
using CyneTor.AiModule;

namespace CyneTor.AI.Watcher
{
    public abstract class ModuleWatcherHelper<T> where T : AbstractModule
    {
        protected Agent _agent;

        /// <summary>
        /// Raised with the changed module and _agent each time bound data changes.
        /// </summary>
        protected Signal<AbstractModule, Agent> _moduleDataChanged = new Signal<AbstractModule, Agent>();

        protected ModuleWatcherHelper() { }

        protected void ModuleAddedHandler(Agent agent, AbstractModule module)
        {
            // The first module of type T ends the wait on moduleAdded; later additions are not
            // bound.
            if (module is T)
            {
                if (agent.moduleAdded.HasCallback(ModuleAddedHandler))
                {
                    agent.moduleAdded.Unbind(ModuleAddedHandler);
                }

                BindModule(module);
            }
        }

        protected void BindModule(AbstractModule module)
        {
            // Only HealthModule is bound; for any other module both BindModule and UnbindModule do
            // nothing.
            if (module is HealthModule)
            {
                HealthModule healthModule = (HealthModule)((object)module);
                healthModule.healthChanged.Bind(HealthChangedHandler);
                
                // The immediate call sends the current health to listeners without waiting for the
                // first change.
                HealthChangedHandler(healthModule);
            }
        }

        #region Handlers
        protected virtual void HealthChangedHandler(HealthModule healthModule)
        {
            _moduleDataChanged.Execute(healthModule, _agent);
        }
        #endregion Handlers

        protected void UnbindModule(AbstractModule module)
        {
            if (module is HealthModule)
            {
                HealthModule healthModule = (HealthModule)((object)module);

                // Unbinding only when attached keeps a second UnbindModule call harmless.
                if(healthModule.healthChanged.HasCallback(HealthChangedHandler))
                {
                    ((HealthModule)((object)module)).healthChanged.Unbind(HealthChangedHandler);
                }
            }
        }
    }
}
