/*
 * An action node whose Start and Step do nothing; Complete marks it failed, sets every ancestor to
 * Break with its agent, and reports completion.
 */
using Fentanor.Enum;

namespace Fentanor.AI.Core.Msa.Module
{
    public class BreakActionNode : ActionBehaviourNode
    {
        public BreakActionNode()
        {
        }

        public override void Start()
        {
        }

        public override void Step()
        {
        }

        public override bool Complete()
        {
            Fail();
            // Climbs parent links until it reaches a node with no parent.
            for (AbstractBehaviourNode parent = base.parent; parent != null; parent = parent.parent)
            {
                parent.currentAgent = base.currentAgent;
                parent.state = BehaviourState.Break;
            }
            return true;
        }

        public override AbstractBehaviourNode Clone()
        {
            return new BreakActionNode();
        }
    }
}
