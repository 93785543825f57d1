/*
 * Adds the KILLED tag to an agent once its health ratio reaches exactly zero. Initialize binds the
 * agent's HealthModule, or waits on moduleAdded until one appears, and Dispose removes whichever
 * subscription is active. BindAgent and HealthChangedHandler are virtual so subclasses can change
 * the binding or the reaction.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.AiModule;
using TagHelper = CyneTor.Helper.TagHelper;

namespace CyneTor.AI.Watcher
{
    public class HealthWatcher : AbstractArchetypePropertyWatcher
    {
        public HealthWatcher()
            : base()
        {

        }

        public override AbstractArchetypePropertyWatcher Clone()
        {
            return new HealthWatcher();
        }

        protected override void Initialize(Environment environment, Agent agent)
        {
            BindAgent(agent);
        }

        protected virtual void BindAgent(Agent agent)
        {
            // With no HealthModule yet, binding is deferred to the first HealthModule added to the
            // agent.
            HealthModule healthModule = agent.GetModule<HealthModule>();
            if (healthModule == null)
            {
                agent.moduleAdded.Bind(ModuleAddedHandler);
            }
            else
            {
                BindHealth(healthModule);
            }
        }

        void ModuleAddedHandler(Agent agent, AbstractModule module)
        {
            if (module is HealthModule)
            {
                // Unbound on the first HealthModule so later module additions do not bind it
                // again.
                agent.moduleAdded.Unbind(ModuleAddedHandler);

                BindHealth(module as HealthModule);
            }
        }

        void BindHealth(HealthModule healthModule)
        {
            healthModule.healthChanged.Bind(HealthChangedHandler);
        }

        protected virtual void HealthChangedHandler(HealthModule healthModule)
        {
            // Only an exact ratio of zero tags the agent; the tag is never removed by this class.
            if (healthModule.healthRatio == 0f)
            {
                AddTag(healthModule.owner, TagHelper.KILLED);
            }
        }

        public override void Dispose(Agent agent)
        {
            if (agent.moduleAdded.HasCallback(ModuleAddedHandler))
            {
                agent.moduleAdded.Unbind(ModuleAddedHandler);
            }    
            // The handler is unbound only if it is actually attached, so disposing an agent that
            // never received a HealthModule does nothing here.
            if (agent.GetModule<HealthModule>() != null && agent.GetModule<HealthModule>().healthChanged.HasCallback(HealthChangedHandler))
            {
                agent.GetModule<HealthModule>().healthChanged.Unbind(HealthChangedHandler);
            }
        }
    }
}
