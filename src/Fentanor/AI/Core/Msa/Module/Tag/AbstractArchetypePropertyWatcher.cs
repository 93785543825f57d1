using Fentanor.Collection;

namespace Fentanor.AI.Core.Msa.Module.Tag
{
    /// <summary>
    /// A watcher of an archetype: it watches something of each agent of the archetype (health, targets...)
    /// and sets or removes tags. Its parameters come from the archetype file, by name. One instance serves
    /// every agent of the archetype.
    /// </summary>
    public abstract class AbstractArchetypePropertyWatcher
    {
        /// <summary>
        /// Shared by every agent of the archetype and keyed by symbol name, so these values must
        /// not hold per-agent state.
        /// </summary>
        internal DataContainer parameters = new DataContainer();

        public abstract AbstractArchetypePropertyWatcher Clone();

        internal void Attach(Environment environment, Agent agent)
        {
            Initialize(environment, agent);
        }

        protected virtual void Initialize(Environment environment, Agent agent)
        {
        }

        /// <summary>
        /// Takes the agent because one instance serves them all; any per-agent state a watcher
        /// keeps must be released here.
        /// </summary>
        public virtual void Dispose(Agent agent)
        {
        }

        protected void AddTag(Agent agent, string tag)
        {
            // Does nothing when the agent is null or has no ArchetypeModule.
            ArchetypeModule archetype = agent != null ? agent.GetModule<ArchetypeModule>() : null;
            if (archetype != null) archetype.AddTag(tag);
        }

        protected void RemoveTag(Agent agent, string tag)
        {
            ArchetypeModule archetype = agent != null ? agent.GetModule<ArchetypeModule>() : null;
            if (archetype != null) archetype.RemoveTag(tag);
        }

        protected T AccessData<T>(Symbol symbol)
        {
            // A null symbol or a missing name gives default(T).
            return symbol != null ? parameters.Get<T>(symbol.name, default(T)) : default(T);
        }

        protected bool HasData<T>(Symbol symbol)
        {
            return symbol != null && parameters.ContainKey<T>(symbol.name);
        }
    }
}
