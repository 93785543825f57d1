/*
 * Tags an agent each time a shield is added to its shield module. If the agent has no shield
 * module yet, Initialize waits on moduleAdded, and ModuleAddedHandler moves over to shieldAdded
 * once one arrives. Nothing in this class removes the tag. Dispose detaches whichever of the two
 * handlers is still bound.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.Collection;
using CyneTor.AiModule;
using CyneTor.Type;

namespace CyneTor.AI.Watcher
{
    public class OwnerShieldWatcher : AbstractArchetypePropertyWatcher
    {
        private readonly Symbol _tagNameSymbol = new Symbol()
        {
            name = "TagName"
        };

        private string _tagName = string.Empty;

        public OwnerShieldWatcher()
        {
        }

        public override AbstractArchetypePropertyWatcher Clone()
        {
            return new OwnerShieldWatcher();
        }

        protected override void Initialize(Environment environment, Agent agent)
        {
            _tagName = AccessData<string>(_tagNameSymbol);

            ShieldModule shieldModule = agent.GetModule<ShieldModule>();
            if (shieldModule == null)
            {
                agent.moduleAdded.Bind(ModuleAddedHandler);
            }
            else
            {
                shieldModule.shieldAdded.Bind(ShieldAddedHandler);
            }
        }

        /// <summary>
        /// Other module types are ignored. On the first shield module it stops listening for
        /// modules, so the shield handler is bound only once.
        /// </summary>
        private void ModuleAddedHandler(Agent agent, AbstractModule module)
        {
            ShieldModule shieldModule = module as ShieldModule;
            if (shieldModule == null)
            {
                return;
            }

            agent.moduleAdded.Unbind(ModuleAddedHandler);
            shieldModule.shieldAdded.Bind(ShieldAddedHandler);
        }

        protected virtual void ShieldAddedHandler(ShieldModule shieldModule, Shield shield)
        {
            AddTag(shieldModule.owner, _tagName);
        }

        /// <summary>
        /// Each unbind is checked with HasCallback first. Disposal therefore works whether the
        /// agent is still waiting for its shield module or is already listening for shields.
        /// </summary>
        public override void Dispose(Agent agent)
        {
            if (agent.moduleAdded.HasCallback(ModuleAddedHandler))
            {
                agent.moduleAdded.Unbind(ModuleAddedHandler);
            }

            ShieldModule shieldModule = agent.GetModule<ShieldModule>();
            if (shieldModule != null && shieldModule.shieldAdded.HasCallback(ShieldAddedHandler))
            {
                shieldModule.shieldAdded.Unbind(ShieldAddedHandler);
            }
        }
    }
}
