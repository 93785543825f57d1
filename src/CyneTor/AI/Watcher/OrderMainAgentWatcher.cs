/*
 * Adds MAIN_AGENT_KILLED to the supervising agent when the main agent named by its OrderModule
 * dies. Each mainAgentChanged drops the subscriptions for the previous main agent, clears the tag,
 * then binds the killed signal of the new main agent's HealthModule, waiting on moduleAdded when
 * that module is not yet present. Clear and Dispose unbind whatever is still attached.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.AiModule;
using CyneTor.Helper;

namespace CyneTor.AI.Watcher
{
    public class OrderMainAgentWatcher : AbstractArchetypePropertyWatcher
    {
        /// <summary>
        /// The agent given to Initialize; it receives and loses the MAIN_AGENT_KILLED tag.
        /// </summary>
        private Agent _supervizor;
        /// <summary>
        /// The main agent while it is waiting for a HealthModule, kept so Clear can unbind its
        /// moduleAdded handler.
        /// </summary>
        private Agent _target;
        /// <summary>
        /// HealthModule of the current main agent, kept so Clear can unbind its killed handler.
        /// </summary>
        private HealthModule _targetModule;

        public OrderMainAgentWatcher() { }

        public override AbstractArchetypePropertyWatcher Clone()
        {
            return new OrderMainAgentWatcher();
        }

        protected override void Initialize(Environment environment, Agent agent)
        {
            _supervizor = agent;

            OrderModule orderModule = agent.GetModule<OrderModule>();

            if (orderModule == null)
            {
                agent.moduleAdded.Bind(OnModuleAdded);
            }
            else
            {
                BindModule(orderModule);
            }
        }

        void OnModuleAdded(Agent agent, AbstractModule module)
        {
            OrderModule orderModule = module as OrderModule;

            if (orderModule != null)
            {
                agent.moduleAdded.Unbind(OnModuleAdded);
                BindModule(orderModule);
            }
        }

        void BindModule(OrderModule module)
        {
            module.mainAgentChanged.Bind(OnMainAgentChanged);
        }

        void OnMainAgentChanged(Agent agent)
        {
            // Runs first so the previous main agent's handlers are gone before new ones are bound;
            // otherwise its death would still tag the supervisor.
            Clear();

            // A null main agent leaves nothing bound and returns before the tag check, so an
            // existing MAIN_AGENT_KILLED tag stays.
            if(agent == null)
            {
                return;
            }

            var oldSupervizorArchetypeModule = _supervizor.GetModule<ArchetypeModule>();

            // A new main agent starts without the tag from a previous death.
            if(oldSupervizorArchetypeModule != null && oldSupervizorArchetypeModule.HasTag(TagHelper.MAIN_AGENT_KILLED))
            {
                oldSupervizorArchetypeModule.RemoveTag(TagHelper.MAIN_AGENT_KILLED);
            }

            var healthModule = agent.GetModule<HealthModule>();

            if (healthModule == null)
            {
                _target = agent;
                agent.moduleAdded.Bind(OnHealthModuleAdded);
            }
            else
            {
                BindHealthModule(healthModule);
            }
        }

        void OnHealthModuleAdded(Agent agent, AbstractModule module)
        {
            HealthModule healthModule = module as HealthModule;

            if (healthModule != null)
            {
                agent.moduleAdded.Unbind(OnHealthModuleAdded);
                BindHealthModule(healthModule);
            }
        }

        void BindHealthModule(HealthModule module)
        {
            _targetModule = module;
            module.killed.Bind(OnMainAgentKilled);
        }

        void OnMainAgentKilled(HealthModule module)
        {
            // Unbinding itself means one binding adds the tag at most once.
            module.killed.Unbind(OnMainAgentKilled);

            ArchetypeModule supervizorArchetypeModule = _supervizor.GetModule<ArchetypeModule>();

            if (supervizorArchetypeModule == null)
            {
                return;
            }

            supervizorArchetypeModule.AddTag(TagHelper.MAIN_AGENT_KILLED);
        }

        /// <summary>
        /// The fields are not reset; the HasCallback guards make repeated calls harmless.
        /// </summary>
        public void Clear()
        {
            if (_target != null && _target.moduleAdded.HasCallback(OnHealthModuleAdded))
            {
                _target.moduleAdded.Unbind(OnHealthModuleAdded);
            }

            if(_targetModule != null && _targetModule.killed.HasCallback(OnMainAgentKilled))
            {
                _targetModule.killed.Unbind(OnMainAgentKilled);
            }
        }

        public override void Dispose(Agent agent)
        {
            // Main agent subscriptions are released first, then the supervisor's own moduleAdded
            // and mainAgentChanged handlers.
            Clear();

            if (agent.moduleAdded.HasCallback(OnModuleAdded))
            {
                agent.moduleAdded.Unbind(OnModuleAdded);
            }

            OrderModule orderModule = agent.GetModule<OrderModule>();

            if (orderModule != null && orderModule.mainAgentChanged.HasCallback(OnMainAgentChanged))
            {
                orderModule.mainAgentChanged.Unbind(OnMainAgentChanged);
            }
            
        }
    }
}
