/*
 * Connection weight is 1 when both parameters hold values of type T that compare as equal, and 0
 * otherwise, including when either is missing; 3 and 3 give 1.
 */
using System;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.FSM;
using UnityEngine;

namespace Fentanor.AI.FSM.Connection.Math.Numeric
{
	public class EqualNumericFSMConnection<T> : AbstractFSMConnection
		where T:IComparable
    {

		#region implemented abstract members of AbstractFSMConnection

		public override AbstractFSMConnection Clone()
		{
			return new EqualNumericFSMConnection<T>();
		}

		public override float Evaluate()
		{
			if(!HasData<T>(GetParametersSymbol(0))||!HasData<T>(GetParametersSymbol(1))) return 0f;
			
			int res = AccessData<T>(GetParametersSymbol(0)).CompareTo(AccessData<T>(GetParametersSymbol(1)));
			if(res==0) return 1.0f;
			
			return 0.0f;
		}

		#endregion
    }
}
