/*
 * Writes the Count of the agent set given as the first parameter to the first output as an int.
 */
using System;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.Type;

namespace Fentanor.AI.FSM.Action.Math
{
    public class AgentSetSizeFSMAction : AbstractFSMAction
    {
        #region implemented abstract members of AbstractFSMAction

        public override AbstractFSMAction Clone()
        {
            return new AgentSetSizeFSMAction();
        }

        public override void Evaluate()
        {
            UpdateData<int>(GetOutputSymbol(0), AccessData<AgentSet>(GetParametersSymbol(0)).Count);
        }

        #endregion
    }
}
