/*
 * Evaluate is empty and calls neither StopEvaluation nor Wait, so any change of state is left to
 * the state machine's connections.
 */
using System;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.Type;

namespace Fentanor.AI.FSM.Action
{
    public class WaitEdgeFSMNode : AbstractFSMAction
    {
        #region implemented abstract members of AbstractFSMAction

        public override AbstractFSMAction Clone()
        {
            return new WaitEdgeFSMNode();
        }

        public override void Evaluate()
        {
        }
        #endregion
    }
}
