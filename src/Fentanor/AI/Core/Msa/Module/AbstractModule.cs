namespace Fentanor.AI.Core.Msa.Module
{
    /// <summary>
    /// A module gives an agent one ability; the environment initializes it with the agent and updates it
    /// at each step. Type() is the key the agent finds it by (GetModule).
    /// </summary>
    public abstract class AbstractModule
    {
        /// <summary>
        /// Null until SetOwner; actor is null then.
        /// </summary>
        protected Agent _owner = null;

        public Agent owner
        {
            get
            {
                return _owner;
            }
        }

        public Actor actor
        {
            get
            {
                return _owner != null ? _owner.actor : null;
            }
        }

        internal void SetOwner(Agent agent)
        {
            _owner = agent;
        }

        /// <summary>
        /// Called when the environment has removed the owner.
        /// </summary>
        internal virtual void AgentRemoved()
        {
        }

        /// <summary>
        /// Called by Environment.AddAgent after agent.environment is set, each time the agent is
        /// added.
        /// </summary>
        public abstract void Initialize(Environment environment);

        public abstract void Update(Environment environment);

        public abstract void Pause();

        public abstract void Resume();

        public abstract void Reset();

        /// <summary>
        /// The key GetModule finds this module by; two modules returning the same type share one
        /// key.
        /// </summary>
        public abstract global::System.Type Type();
    }
}
