/*
 * Divides parameter 0 by parameter 1 and writes the quotient to output 0 in a single Step;
 * Complete always returns true. Unlike the other arithmetic nodes, the output is always a float,
 * even when both operands are ints.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using UnityEngine;

namespace Fentanor.AI.BT.Action.Math.Calculation
{
    public class DivisionActionNode : ActionBehaviourNode
    {
        #region Implementation of AbstractBehaviourNode

        /*
         * Parameters:
         *  - Value 1
         *  - Value 2
         *  
         * Outputs:
         *   - Value 1 / Value 2
         */
        
        public override AbstractBehaviourNode Clone()
        {
            return new DivisionActionNode();
        }
        #endregion
        #region Implementation of ActionBehaviourNode

        public override void Start()
        {
            // nothing to do
        }

        public override void Step()
        {
            bool float1 = HasData<float>(GetParametersSymbol(0));
            bool float2 = HasData<float>(GetParametersSymbol(1));
            // Each branch divides in float arithmetic, so a zero divisor yields infinity or NaN
            // rather than throwing.
            if (float1 && float2)
            {
                UpdateData<float>(GetOutputSymbol(0), AccessData<float>(GetParametersSymbol(0)) / AccessData<float>(GetParametersSymbol(1)));
            }
            else if (float1 && !float2)
            {
                UpdateData<float>(GetOutputSymbol(0), AccessData<float>(GetParametersSymbol(0)) / AccessData<int>(GetParametersSymbol(1)));
            }
            else if (!float1 && float2)
            {
                UpdateData<float>(GetOutputSymbol(0), AccessData<int>(GetParametersSymbol(0)) / AccessData<float>(GetParametersSymbol(1)));
            }
            else
            {
                // The cast forces float division, so 7 and 2 give 3.5 rather than the integer 3.
                UpdateData<float>(GetOutputSymbol(0), (float)AccessData<int>(GetParametersSymbol(0)) / AccessData<int>(GetParametersSymbol(1)));
            }
        }
        

        public override bool Complete()
        {
            return true;
        }
        #endregion
    }
}
