/*
 * Two boolean test conditions read the first parameter symbol and return 1 or 0 as a transition
 * score. They are exact opposites, so a missing bool counts as false: IsTrue gives 0 and IsFalse
 * gives 1.
 */
using Fentanor.AI.Core;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.FSM;

namespace Fentanor.AI.FSM.Connection {
	public class IsTrueFSMConnection : AbstractFSMConnection {
		
		public override AbstractFSMConnection Clone() {
			return new IsTrueFSMConnection();
		}

		public override float Evaluate() {
			return (HasData<bool>(GetParametersSymbol(0)) && AccessData<bool>(GetParametersSymbol(0))) ? 1.0f : 0.0f;
		}
	}

	public class IsFalseFSMConnection : AbstractFSMConnection {

		public override AbstractFSMConnection Clone() {
			return new IsFalseFSMConnection();
		}

		public override float Evaluate() {
			return !(HasData<bool>(GetParametersSymbol(0)) && AccessData<bool>(GetParametersSymbol(0))) ? 1.0f : 0.0f;
		}
	}
}
