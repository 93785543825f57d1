/*
 * Four actions that adjust a numeric blackboard value in place. Parameter 0 names the value that
 * is both read and written, and parameter 1 supplies the amount added or subtracted. Each Evaluate
 * performs one update and then calls StopEvaluation.
 */
using UnityEngine;

using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.AI.Core.Msa.Module;

namespace Fentanor.AI.FSM.Action.Data {
    public class IncrementIntDataFSMAction : AbstractFSMAction {

        public override void Evaluate() {
            // Reads and writes the same symbol, so a stored 5 with an amount of 2 becomes 7. In
            // C#'s default unchecked context, int overflow wraps instead of throwing.
            UpdateData<int>(
                GetParametersSymbol(0),
                AccessData<int>(GetParametersSymbol(0)) + 
                AccessData<int>(GetParametersSymbol(1))
            );

            StopEvaluation();
        }

        public override AbstractFSMAction Clone() {
            return new IncrementIntDataFSMAction();
        }
    }

    public class DecrementIntDataFSMAction : AbstractFSMAction {

        public override void Evaluate() {
            UpdateData<int>(
                GetParametersSymbol(0),
                AccessData<int>(GetParametersSymbol(0)) - 
                AccessData<int>(GetParametersSymbol(1))
            );

            StopEvaluation();
        }

        public override AbstractFSMAction Clone() {
            return new DecrementIntDataFSMAction();
        }
    }

    public class IncrementFloatDataFSMAction : AbstractFSMAction {

        public override void Evaluate() {
            // Float version of the same update. A negative amount also works: 1.5 plus -0.5 stores
            // 1.0.
            UpdateData<float>(
                GetParametersSymbol(0),
                AccessData<float>(GetParametersSymbol(0)) + 
                AccessData<float>(GetParametersSymbol(1))
            );

            StopEvaluation();
        }

        public override AbstractFSMAction Clone() {
            return new IncrementFloatDataFSMAction();
        }
    }

    public class DecrementFloatDataFSMAction : AbstractFSMAction {

        public override void Evaluate() {
            // Subtracts parameter 1 from parameter 0, so 3.0 minus 0.5 stores 2.5.
            UpdateData<float>(
                GetParametersSymbol(0),
                AccessData<float>(GetParametersSymbol(0)) - 
                AccessData<float>(GetParametersSymbol(1))
            );

            StopEvaluation();
        }

        public override AbstractFSMAction Clone() {
            return new DecrementFloatDataFSMAction();
        }
    }

}
