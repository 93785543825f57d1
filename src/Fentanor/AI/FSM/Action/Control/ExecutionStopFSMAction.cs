/*
 * Action whose Evaluate only calls KillExecution. Initialize is empty and Clone returns a fresh
 * instance, since the action keeps no per-agent state.
 */
using UnityEngine;

using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.AI.Core.Msa.Module;

namespace Fentanor.AI.FSM.Action.Control {
    public class ExecutionStopFSMAction : AbstractFSMAction {

        public override void Initialize() {  }

        public override void Evaluate() {
            KillExecution();
        }

        public override AbstractFSMAction Clone() {
            return new ExecutionStopFSMAction();
        }
    }

}
