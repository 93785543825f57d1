/*
 * An action node whose Start and Step do nothing; Complete always returns false, so it never
 * reports completion, and Clone gives a fresh instance.
 */
namespace Fentanor.AI.Core.Msa.Module
{
    public class PauseEvaluationActionNode : ActionBehaviourNode
    {
        public override void Start()
        {
        }

        public override void Step()
        {
        }
        
        public override bool Complete()
        {
            return false;
        }

        public override AbstractBehaviourNode Clone()
        {
            return new PauseEvaluationActionNode();
        }
    }
}
