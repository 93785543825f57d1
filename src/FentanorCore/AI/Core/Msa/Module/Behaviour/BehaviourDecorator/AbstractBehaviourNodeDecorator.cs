using Fentanor.AI.Core.Msa.Module;

namespace FentanorCore.AI.Core.Msa.Module.Behaviour.BehaviourDecorator
{
    /// <summary>
    /// A decorator on a tree node: Initialize() when the node starts for an agent, IsInterrupt() polled
    /// while it runs (true interrupts the tree for that agent). Shared by the agents running the tree.
    /// </summary>
    public abstract class AbstractBehaviourNodeDecorator : AbstractSymbolNode
    {
        /// <summary>
        /// The parsers attach a Clone of the registered prototype to each node, never the prototype
        /// itself.
        /// </summary>
        public abstract AbstractBehaviourNodeDecorator Clone();

        public virtual void Initialize()
        {
        }

        /// <summary>
        /// By default a decorator never interrupts.
        /// </summary>
        public virtual bool IsInterrupt()
        {
            return false;
        }
    }
}
