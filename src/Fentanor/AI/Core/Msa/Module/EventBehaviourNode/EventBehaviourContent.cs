namespace Fentanor.AI.Core.Msa.Module.EventBehaviourNode
{
    /// <summary>
    /// The content of an event node of a tree, registered by key as the other nodes are.
    /// </summary>
    public class EventBehaviourContent
    {
        /// <summary>
        /// Null until the one who creates the content sets it.
        /// </summary>
        public string key;
    }
}
