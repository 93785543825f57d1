/*
 * Logs the string in parameter 0 to the Unity console on each Step. Complete returns true right
 * away.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using UnityEngine;

namespace Fentanor.AI.BT.Action.Structure
{
    public class PrintActionNode : ActionBehaviourNode
    {
        #region Implementation of AbstractBehaviourNode

        /*
         * Parameters:
         *  - String
         *  
         * Outputs:
         *   - nothing
         */
        public override AbstractBehaviourNode Clone()
        {
            return new PrintActionNode();
        }

        #endregion

        #region Implementation of ActionBehaviourNode

        public override void Start()
        {
            BindTreeInteruption(_currentAgent);
            BindTreeTerminate(_currentAgent);
        }

        public override void Step()
        {
            // Fully qualified because, inside this namespace, the name Debug resolves to the
            // Fentanor.Debug namespace before UnityEngine.Debug.
            UnityEngine.Debug.Log(AccessData<string>(GetParametersSymbol(0)));
        }

        public override bool Complete()
        {
            return true;
        }

        #endregion
    }
}
