using UnityEngine;
using FentanorCore.AI.Core.Msa.Module.Behaviour.BehaviourDecorator;

namespace Fentanor.AI.BT.Decorator.Positioning
{
    /// <summary>
    /// Decorator Class: TargetOutRange
    /// Interrupt the tree when agent target is out of range
    /// </summary>
    public class TargetOutRangeNodeDecorator : TargetInRangeNodeDecorator
    {
        public override AbstractBehaviourNodeDecorator Clone()
        {
            return new TargetOutRangeNodeDecorator();
        }

        /// <summary>
        /// This is the exact negation of the base check. A null target counts as out of range, and
        /// targeting oneself never interrupts.
        /// </summary>
        public override bool IsInterrupt()
        {
            return !base.IsInterrupt();
        }
    }
}
