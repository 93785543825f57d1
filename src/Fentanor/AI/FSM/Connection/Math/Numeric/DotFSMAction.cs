/*
 * Writes the dot product of the two Vector3 parameters to the first output as a float and stops
 * evaluation; for example, (1,2,0) and (3,1,5) give 5.
 */
using System;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.FSM;
using UnityEngine;

namespace Fentanor.AI.FSM.Connection.Math.Numeric
{
    public class DotFSMAction : AbstractFSMAction
    {
        #region implemented abstract members of AbstractFSMAction

        public override AbstractFSMAction Clone()
        {
            return new DotFSMAction();
        }

        public override void Evaluate()
        {
			UpdateData<float>(GetOutputSymbol(0), Vector3.Dot(
				AccessData<Vector3>(GetParametersSymbol(0)), 
				AccessData<Vector3>(GetParametersSymbol(1))));
			
			StopEvaluation();
        }

        #endregion
    }
}
