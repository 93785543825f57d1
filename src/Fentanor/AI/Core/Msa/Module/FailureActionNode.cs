/*
 * Defines a node that fails. Start and Step do nothing, and Complete calls Fail and returns true
 * on its first check.
 */
using UnityEngine;

namespace Fentanor.AI.Core.Msa.Module
{
    /// <summary>
    /// Node Action: FailureActionNode
    /// Fail this node
    /// </summary>
    public class FailureActionNode  : ActionBehaviourNode
    {
        public override void Start()
        {
        }

        public override void Step()
        {
        }

        public override bool Complete()
        {
            base.Fail();
            return true;
        }

        public override AbstractBehaviourNode Clone()
        {
            return new FailureActionNode();
        }
    }
}
