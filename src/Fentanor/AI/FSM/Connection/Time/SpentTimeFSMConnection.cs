/*
 * Condition that returns 1 once the inherited timeSpent reaches the float threshold in the first
 * parameter. With a threshold of 2.0, exactly 2.0 already counts.
 */
using Fentanor.AI.Core;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;

namespace Fentanor.AI.FSM.Connection.Time {
	public class SpentTimeFSMConnection : AbstractFSMConnection {

		public override AbstractFSMConnection Clone() {
			return new SpentTimeFSMConnection();
		}

		public override float Evaluate() {
			return timeSpent >= AccessData<float>(GetParametersSymbol(0)) ? 1.0f : 0.0f;
		}
	}
}
