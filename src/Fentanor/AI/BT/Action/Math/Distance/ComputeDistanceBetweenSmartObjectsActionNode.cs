/*
 * Writes the straight-line distance between the positions of the SmartObjects in parameters 0 and
 * 1 to output 0 as a float. The distance is recomputed on each Step, and Complete returns true
 * immediately.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using UnityEngine;

namespace Fentanor.AI.BT.Action.Math.Distance
{
    public class ComputeDistanceBetweenSmartObjectsActionNode : ActionBehaviourNode
    {
        #region Implementation of AbstractBehaviourNode

        /*
         * Parameters:
         *  - SmartObject 1
         *  - SmartObject 2
         *  
         * Outputs:
         *  - Distance -> Float
         */

        public override AbstractBehaviourNode Clone()
        {
            return new ComputeDistanceBetweenSmartObjectsActionNode();
        }

        #endregion

        #region Implementation of ActionBehaviourNode

        public override void Start()
        {
            // nothing to do
        }

        #endregion

        public override void Step()
        {
            // Both SmartObjects are dereferenced directly, so neither parameter may be null.
            // Positions (0,0,0) and (0,6,8) give 10.
            UpdateData(GetOutputSymbol(0), Vector3.Distance(AccessData<SmartObject>(GetParametersSymbol(0)).position, AccessData<SmartObject>(GetParametersSymbol(1)).position));
        }

        public override bool Complete()
        {
            return true;
        }
    }
}
