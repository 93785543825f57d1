/*
 * Succeeds when parameters 0 and 1 refer to the same Agent and calls Fail() otherwise. The check
 * happens entirely in Complete.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;

namespace Fentanor.AI.BT.Action.Symbol
{
    public class CompareAgentActionNode : ActionBehaviourNode
    {
        #region Implementation of AbstractBehaviourNode

        /*
         * Parameters:
         *  - Agent 1
         *  - Agent 2
         *  
         * Outputs:
         *   - nothing
         */
        
        public override AbstractBehaviourNode Clone()
        {
            return new CompareAgentActionNode();
        }

        #endregion

        #region Implementation of ActionBehaviourNode

        public override void Start()
        {
            // nothing to do
        }

        public override void Step()
        {
            // nothing to do
        }

        public override bool Complete()
        {
            // Uses Agent's != operator, which is reference comparison unless Agent overloads it.
            // Under reference comparison, two null parameters count as equal and succeed.
            if (AccessData<Agent>(GetParametersSymbol(0)) != AccessData<Agent>(GetParametersSymbol(1))) Fail();
            return true;
        }

        #endregion
    }
}
