namespace Fentanor.AI.Core.Msa.SmartObjectComponent
{
    /// <summary>
    /// A part of a smart object that acts on the agent using it.
    /// </summary>
    public abstract class AbstractSmartObjectComponent
    {
        /// <summary>False when the component cannot act on this agent.</summary>
        public abstract bool Initialize(Agent agent);

        /// <summary>
        /// Called for each agent that uses the object, so any state must be kept per agent.
        /// </summary>
        public abstract void Activate(Agent agent);

        public abstract void Deactivate(Agent agent);
    }
}
