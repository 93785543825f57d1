/*
 * Calls the base Wait with the float from the first parameter on every Evaluate; how that duration
 * is measured is up to AbstractFSMAction.
 */
using System;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.Type;

namespace Fentanor.AI.FSM.Action
{
    public class WaitTimeFSMNode : AbstractFSMAction
    {
        #region implemented abstract members of AbstractFSMAction

        public override AbstractFSMAction Clone()
        {
            return new WaitTimeFSMNode();
        }

        public override void Evaluate()
        {
            Wait(AccessData<float>(GetParametersSymbol(0)));
        }
        #endregion
    }
}
