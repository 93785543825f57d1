/*
 * Adds a configured tag to an agent whenever its StatusModule adds or updates a crowd-control
 * status. The tag name comes from data at Initialize, and both status signals route to one handler
 * that filters by status. Dispose unbinds the handlers from the agent and its StatusModule.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.Collection;
using CyneTor.AiModule;
using CyneTor.Enum;

namespace CyneTor.AI.Watcher
{
    public class OwnerCCStatusWatcher : AbstractArchetypePropertyWatcher
    {
        // Symbol
        Symbol _tagNameSymbol = new Symbol() { name="TagName" };

        // Variables
        string _tagName = string.Empty;

        public OwnerCCStatusWatcher() { }

        public override AbstractArchetypePropertyWatcher Clone()
        {
            return new OwnerCCStatusWatcher();
        }

        protected override void Initialize(Environment environment, Agent agent)
        {
           // Read on every Initialize, so one instance keeps only the last value read.
           _tagName = AccessData<string>(_tagNameSymbol);

            StatusModule module = agent.GetModule<StatusModule>();

            // Listen to module adding on Agent
            if (module == null)
            {
                agent.moduleAdded.Bind(OnModuleAdded);
            }
            else
            {
                module.statusAdded.Bind(OnStatusAddedOrUpdated);
                module.statusUpdated.Bind(OnStatusAddedOrUpdated);
            }
        }

        void OnModuleAdded(Agent agent, AbstractModule module)
        {
            StatusModule statusModule = module as StatusModule;

            if (statusModule == null) return;

            // Unbound on the first StatusModule so later module additions are not bound.
            agent.moduleAdded.Unbind(OnModuleAdded);
            statusModule.statusAdded.Bind(OnStatusAddedOrUpdated);
            statusModule.statusUpdated.Bind(OnStatusAddedOrUpdated);

        }

        /// <summary>
        /// Added and updated statuses are treated the same; the float argument is not used.
        /// </summary>
        protected virtual void OnStatusAddedOrUpdated(StatusModule module, StatusEnum status, float a)
        {
            switch (status)
            {
                // Six statuses add the tag and every other status is ignored; this class never
                // removes the tag.
                case StatusEnum.BLIND:
                case StatusEnum.ROOT:
                case StatusEnum.SILENCE:
                case StatusEnum.STUN:
                case StatusEnum.TAUNT:
                case StatusEnum.HACK:
                    AddTag(module.owner, _tagName);
                    break;
                default:
                    break;
            }
        }

        public override void Dispose(Agent agent)
        {
            if (agent.moduleAdded.HasCallback(OnModuleAdded)) agent.moduleAdded.Unbind(OnModuleAdded);
            StatusModule module = agent.GetModule<StatusModule>();
            // Both handlers are bound as a pair, so checking statusAdded alone decides whether to
            // unbind both.
            if (module != null && module.statusAdded.HasCallback(OnStatusAddedOrUpdated))
            {
                module.statusAdded.Unbind(OnStatusAddedOrUpdated);
                module.statusUpdated.Unbind(OnStatusAddedOrUpdated);
            }
        }
    }
}
