/*
 * Succeeds when parameter 0 holds a non-null Agent and calls Fail() otherwise. The check happens
 * entirely in Complete.
 */
using System;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;

namespace Fentanor.AI.BT.Action.Symbol
{
    public class CheckAgentSymbolExistActionNode : ActionBehaviourNode
    {
        #region Implementation of AbstractBehaviourNode
        
        /*
         * Parameters:
         *  - Agent
         *  
         * Outputs:
         *   - nothing
         */

        public override AbstractBehaviourNode Clone()
        {
            return new CheckAgentSymbolExistActionNode();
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
            // Completes on the first check either way; a missing agent is reported only by calling
            // Fail() before the unconditional true.
            if (AccessData<Agent>(GetParametersSymbol(0)) == null) Fail();
            return true;
        }

        #endregion
    }
}
