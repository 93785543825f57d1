/*
 * Tests whether the two int parameters are equal, deciding everything in Complete.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;

namespace Fentanor.AI.BT.Action.Math.Compare
{
    public class IsEqualIntActionNode : ActionBehaviourNode
    {
        #region Implementation of AbstractBehaviourNode

        /*
         * Parameters:
         *  - Value 1
         *  - Value 2
         *  
         * Outputs:
         *   - nothing
         */
        
        public override AbstractBehaviourNode Clone()
        {
            return new IsEqualIntActionNode();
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
            // Both paths return true. An unequal pair, such as 3 and 4, is signalled only by
            // calling Fail() first, so the node never stays running.
            if (AccessData<int>(GetParametersSymbol(0)) == AccessData<int>(GetParametersSymbol(1))) return true;
            Fail();
            return true;
        }

        #endregion
    }
}
