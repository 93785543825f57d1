/*
 * Copies the value of type T from parameter 0 to output 0 once, in Start, and then completes
 * immediately. Step does nothing, so later changes to the source symbol are not carried over while
 * the node runs.
 */
using Fentanor.AI.Core.Msa.Module;

namespace Fentanor.AI.BT.Action.Symbol
{
    public class WriteSymbolBehaviourNode<T> : ActionBehaviourNode
    {
        #region Implementation of AbstractBehaviourNode

        /*
         * Parameters:
         *  - Object
         *  
         * Outputs:
         *   - Object
         */
        
        public override AbstractBehaviourNode Clone()
        {
            return new WriteSymbolBehaviourNode<T>();
        }

        #endregion

        #region Implementation of ActionBehaviourNode

        public override void Start()
        {
            UpdateData<T>(GetOutputSymbol(0), AccessData<T>(GetParametersSymbol(0)));
        }

        public override void Step()
        {
            // nothing to do
        }

        public override bool Complete()
        {
            return true;
        }

        #endregion
    }
}
