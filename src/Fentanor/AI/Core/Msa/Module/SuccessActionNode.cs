/*
 * An action node whose Start and Step do nothing; Complete always returns true, and Clone gives a
 * fresh instance.
 */
namespace Fentanor.AI.Core.Msa.Module
{
    public class SuccessActionNode : ActionBehaviourNode
    {
        public override void Start()
        {
        }

        public override void Step()
        {
        }
        
        public override bool Complete()
        {
            return true;
        }

        public override AbstractBehaviourNode Clone()
        {
            return new SuccessActionNode();
        }
    }
}
