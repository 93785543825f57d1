/*
 * Succeeds when parameter 0 holds a non-null AgentSet and calls Fail() otherwise. The check
 * happens entirely in Complete.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;

namespace Fentanor.AI.BT.Action.Symbol
{
    public class CheckAgentSetSymbolExistActionNode : ActionBehaviourNode
    {
        #region Implementation of AbstractBehaviourNode

        /*
         * Parameters:
         *  - AgentSet
         *  
         * Outputs:
         *   - nothing
         */

        public override AbstractBehaviourNode Clone()
        {
            return new CheckAgentSetSymbolExistActionNode();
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
            // Only null is tested, so an empty AgentSet still succeeds. Complete returns true in
            // both cases, and failure shows only through Fail().
            if (AccessData<AgentSet>(GetParametersSymbol(0)) == null) Fail();
            return true;
        }

        #endregion
    }
}
