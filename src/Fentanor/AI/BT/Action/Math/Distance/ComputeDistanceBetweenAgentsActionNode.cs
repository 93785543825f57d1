/*
 * Writes the straight-line distance between the actor positions of the Agents in parameters 0 and
 * 1 to output 0 as a float. The distance is recomputed on each Step, and Complete returns true
 * immediately.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using UnityEngine;

namespace Fentanor.AI.BT.Action.Math.Distance
{
    public class ComputeDistanceBetweenAgentsActionNode : ActionBehaviourNode
    {
        #region Implementation of AbstractBehaviourNode

        /*
         * Parameters:
         *  - Agent 1
         *  - Agent 2
         *  
         * Outputs:
         *  - Distance -> Float
         */

        public override AbstractBehaviourNode Clone()
        {
            return new ComputeDistanceBetweenAgentsActionNode();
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
            // Both agents and their actors must be non-null, since they are dereferenced directly.
            // Actors at (1,0,0) and (1,0,2) give 2.
            UpdateData(GetOutputSymbol(0), Vector3.Distance(AccessData<Agent>(GetParametersSymbol(0)).actor.position, AccessData<Agent>(GetParametersSymbol(1)).actor.position));
        }

        public override bool Complete()
        {
            return true;
        }
    }
}
