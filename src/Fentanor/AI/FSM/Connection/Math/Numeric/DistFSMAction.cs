/*
 * Writes the Euclidean distance between two positions to the first output as a float, then stops
 * evaluation. Each parameter may be an agent, a smart object or a Vector3.
 */
using System;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.FSM;
using UnityEngine;

namespace Fentanor.AI.FSM.Connection.Math.Numeric
{
    public class DistFSMAction : AbstractFSMAction
    {
        #region implemented abstract members of AbstractFSMAction

        public override AbstractFSMAction Clone()
        {
            return new DistFSMAction();
        }

        public override void Evaluate()
        {
			Vector3 pos1 = new Vector3();
			Vector3 pos2 = new Vector3();
			
			// An agent is checked first and gives its actor's position, then a smart object gives
			// its position, and anything else is read as a Vector3; agents at (0,0,0) and (3,0,4)
			// give a distance of 5.
			if(HasData<Agent>(GetParametersSymbol(0))) pos1 = AccessData<Agent>(GetParametersSymbol(0)).actor.position;
			else if(HasData<SmartObject>(GetParametersSymbol(0))) pos1 = AccessData<SmartObject>(GetParametersSymbol(0)).position;
			else pos1 = AccessData<Vector3>(GetParametersSymbol(0));
			
			if(HasData<Agent>(GetParametersSymbol(1))) pos2 = AccessData<Agent>(GetParametersSymbol(1)).actor.position;
			else if(HasData<SmartObject>(GetParametersSymbol(1))) pos2 = AccessData<SmartObject>(GetParametersSymbol(1)).position;
			else pos2 = AccessData<Vector3>(GetParametersSymbol(1));
			
			UpdateData<float>(GetOutputSymbol(0), Vector3.Distance(pos1, pos2));

			StopEvaluation();
        }

        #endregion

    }
}
