/*
 * Clamps parameter 0 between the minimum in parameter 1 and the maximum in parameter 2, and writes
 * the result to output 0 in a single Step. If any of the three is held as a float, all three are
 * widened to float and the output is a float. Only when none is a float are they read as ints and
 * an int written.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using UnityEngine;

namespace Fentanor.AI.BT.Action.Math.Calculation
{
    public class ClampActionNode : ActionBehaviourNode
    {
        #region Implementation of AbstractBehaviourNode

        /*
         * Parameters:
         *  - Value
         *  - Min value
         *  - Max value
         *  
         * Outputs:
         *   - value clamped
         */
        
        public override AbstractBehaviourNode Clone()
        {
            return new ClampActionNode();
        }
        #endregion
        #region Implementation of ActionBehaviourNode

        public override void Start()
        {
            // nothing to do
        }

        public override void Step()
        {
            bool value = HasData<float>(GetParametersSymbol(0));
            bool lValue = HasData<float>(GetParametersSymbol(1));
            bool rValue = HasData<float>(GetParametersSymbol(2));
            // One float is enough to switch to float mode. Value 7, min 0, max 5.5 gives the float
            // 5.5, while 7, 0, 5 gives the int 5.
            if (value || lValue || rValue)
            {
                // In float mode, an operand not held as a float is read as an int and widened.
                float fValue = value ? AccessData<float>(GetParametersSymbol(0)) : AccessData<int>(GetParametersSymbol(0));
                float fLValue = lValue ? AccessData<float>(GetParametersSymbol(1)) : AccessData<int>(GetParametersSymbol(1));
                float fRValue = rValue ? AccessData<float>(GetParametersSymbol(2)) : AccessData<int>(GetParametersSymbol(2));
                UpdateData<float>(GetOutputSymbol(0), Mathf.Clamp(fValue, fLValue, fRValue));
            }
            else
            {
                // The all-int path uses Mathf.Clamp's int overload, so the output keeps the int
                // type.
                UpdateData<int>(GetOutputSymbol(0), Mathf.Clamp(AccessData<int>(GetParametersSymbol(0)), AccessData<int>(GetParametersSymbol(1)), AccessData<int>(GetParametersSymbol(2))));
            }
        }

        public override bool Complete()
        {
            return true;
        }
        #endregion
    }
}
