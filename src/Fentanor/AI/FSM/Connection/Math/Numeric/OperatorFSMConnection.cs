/*
 * Arithmetic actions that read two parameter symbols and write the result to the first output
 * symbol. The type stored under the first parameter picks the branch, tried in the order int,
 * float, Vector3, Vector2, double, and the second parameter is read as that same type.
 * Multiplication and division cover only the scalar types. Each action calls StopEvaluation after
 * one pass, so it finishes in a single evaluation.
 */
using Fentanor.AI.Core.Msa.Module.FSM;
using System;
using Fentanor.AI.Core.Msa;
using UnityEngine;

namespace Fentanor.AI.FSM.Connection.Math.Numeric {
	public class AddNumericFSMAction : AbstractFSMAction {

		public override AbstractFSMAction Clone() {
			return new AddNumericFSMAction();
		}

		public override void Evaluate() {
			// If the first parameter holds none of the listed types, nothing is written, but
			// StopEvaluation still runs. Int addition wraps on overflow in the default unchecked
			// context.
			if (HasData<int>(GetParametersSymbol(0))) UpdateData<int>(GetOutputSymbol(0), AccessData<int>(GetParametersSymbol(0)) + AccessData<int>(GetParametersSymbol(1)));
			else if (HasData<float>(GetParametersSymbol(0))) UpdateData<float>(GetOutputSymbol(0), AccessData<float>(GetParametersSymbol(0)) + AccessData<float>(GetParametersSymbol(1)));
			else if (HasData<Vector3>(GetParametersSymbol(0))) UpdateData<Vector3>(GetOutputSymbol(0), AccessData<Vector3>(GetParametersSymbol(0)) + AccessData<Vector3>(GetParametersSymbol(1)));
			else if (HasData<Vector2>(GetParametersSymbol(0))) UpdateData<Vector2>(GetOutputSymbol(0), AccessData<Vector2>(GetParametersSymbol(0)) + AccessData<Vector2>(GetParametersSymbol(1)));
			else if (HasData<double>(GetParametersSymbol(0))) UpdateData<double>(GetOutputSymbol(0), AccessData<double>(GetParametersSymbol(0)) + AccessData<double>(GetParametersSymbol(1)));
			StopEvaluation();
		}
	}

	public class SubNumericFSMAction : AbstractFSMAction {

		public override AbstractFSMAction Clone() {
			return new SubNumericFSMAction();
		}

		public override void Evaluate() {
			if (HasData<int>(GetParametersSymbol(0))) UpdateData<int>(GetOutputSymbol(0), AccessData<int>(GetParametersSymbol(0)) - AccessData<int>(GetParametersSymbol(1)));
			else if (HasData<float>(GetParametersSymbol(0))) UpdateData<float>(GetOutputSymbol(0), AccessData<float>(GetParametersSymbol(0)) - AccessData<float>(GetParametersSymbol(1)));
			else if (HasData<Vector3>(GetParametersSymbol(0))) UpdateData<Vector3>(GetOutputSymbol(0), AccessData<Vector3>(GetParametersSymbol(0)) - AccessData<Vector3>(GetParametersSymbol(1)));
			else if (HasData<Vector2>(GetParametersSymbol(0))) UpdateData<Vector2>(GetOutputSymbol(0), AccessData<Vector2>(GetParametersSymbol(0)) - AccessData<Vector2>(GetParametersSymbol(1)));
			else if (HasData<double>(GetParametersSymbol(0))) UpdateData<double>(GetOutputSymbol(0), AccessData<double>(GetParametersSymbol(0)) - AccessData<double>(GetParametersSymbol(1)));
			StopEvaluation();
		}
	}

	public class MultNumericFSMAction : AbstractFSMAction {

		public override AbstractFSMAction Clone() {
			return new MultNumericFSMAction();
		}

		public override void Evaluate() {
			// No vector branches here: a Vector3 or Vector2 first parameter falls through and the
			// output is left unchanged.
			if (HasData<int>(GetParametersSymbol(0))) UpdateData<int>(GetOutputSymbol(0), AccessData<int>(GetParametersSymbol(0)) * AccessData<int>(GetParametersSymbol(1)));
			else if (HasData<float>(GetParametersSymbol(0))) UpdateData<float>(GetOutputSymbol(0), AccessData<float>(GetParametersSymbol(0)) * AccessData<float>(GetParametersSymbol(1)));
			else if (HasData<double>(GetParametersSymbol(0))) UpdateData<double>(GetOutputSymbol(0), AccessData<double>(GetParametersSymbol(0)) * AccessData<double>(GetParametersSymbol(1)));
			StopEvaluation();
		}
	}

	public class DivNumericFSMAction : AbstractFSMAction {

		public override AbstractFSMAction Clone() {
			return new DivNumericFSMAction();
		}

		public override void Evaluate() {
			// Int division truncates toward zero (7 / 2 gives 3, -7 / 2 gives -3), and a zero
			// divisor throws DivideByZeroException. Float and double division by zero give
			// infinity or NaN instead.
			if (HasData<int>(GetParametersSymbol(0))) UpdateData<int>(GetOutputSymbol(0), AccessData<int>(GetParametersSymbol(0)) / AccessData<int>(GetParametersSymbol(1)));
			else if (HasData<float>(GetParametersSymbol(0))) UpdateData<float>(GetOutputSymbol(0), AccessData<float>(GetParametersSymbol(0)) / AccessData<float>(GetParametersSymbol(1)));
			else if (HasData<double>(GetParametersSymbol(0))) UpdateData<double>(GetOutputSymbol(0), AccessData<double>(GetParametersSymbol(0)) / AccessData<double>(GetParametersSymbol(1)));
			StopEvaluation();
		}
	}

	public class SqrDistFSMAction : AbstractFSMAction {

		public override AbstractFSMAction Clone() {
			return new SqrDistFSMAction();
		}

		public override void Evaluate() {
			// Squared length avoids a square root, so compare it with a squared threshold.
			// Example: (1,0,0) and (4,4,0) differ by (-3,-4,0), giving 25.
			UpdateData<float>(GetOutputSymbol(0), (AccessData<Vector3>(GetParametersSymbol(0)) - AccessData<Vector3>(GetParametersSymbol(1))).sqrMagnitude);
			StopEvaluation();
		}
	}
}
