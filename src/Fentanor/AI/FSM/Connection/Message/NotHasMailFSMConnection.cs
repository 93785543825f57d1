/*
 * Inverts the inherited mail test, returning 1 when GetMail finds nothing, while reusing the
 * parent's Initialize and mailbox cache.
 */
using Fentanor.AI.Core.Msa.Module.FSM;

namespace Fentanor.AI.FSM.Connection.Message {

	public class NotHasMailFSMConnection : HasMailFSMConnection {

		public override AbstractFSMConnection Clone() {
			return new NotHasMailFSMConnection();
		}

		public override float Evaluate() {
			return _agentIdToMailbox[currentAgent.id].GetMail(AccessData<string>(GetParametersSymbol(0))) != null ? 0.0f : 1.0f;
		}
	}
}
