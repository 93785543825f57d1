namespace Fentanor.Enum
{
    /// <summary>
    /// State of a behaviour node for one agent.
    /// </summary>
    public enum BehaviourState
    {
        /// <summary>
        /// Declaration order fixes the underlying ints (0 to 3); any stored int depends on this
        /// order.
        /// </summary>
        RUNNING,
        SUCCESFUL,
        FAILED,
        Break
    }
}
