/*
 * Succeeds when parameter 0 holds a non-null SmartObject and calls Fail() otherwise. The check
 * happens entirely in Complete.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;

namespace Fentanor.AI.BT.Action.Symbol
{
    public class CheckSmartObjectSymbolExistActionNode : ActionBehaviourNode
    {
        #region Implementation of AbstractBehaviourNode

        /*
         * Parameters:
         *  - SmartObject
         *  
         * Outputs:
         *   - nothing
         */

        public override AbstractBehaviourNode Clone()
        {
            return new CheckSmartObjectSymbolExistActionNode();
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
            // Only nullness is checked; the object's position and other state are not read.
            // Complete returns true in both outcomes.
            if (AccessData<SmartObject>(GetParametersSymbol(0)) == null) Fail();
            return true;
        }

        #endregion
    }
}
