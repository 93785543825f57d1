/*
 * Condition that returns 1 when GetMail on the agent's mailbox finds something for the name in the
 * first parameter.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;

namespace Fentanor.AI.FSM.Connection.Message {
	public class HasMailFSMConnection : AbstractFSMConnection {

		public override AbstractFSMConnection Clone() {
			return new HasMailFSMConnection();
		}

		public override void Initialize() {
			// Looks up the mailbox once per agent id and adds a new MailboxModule if the agent has
			// none, so Evaluate can index the map without a null check.
			if (!_agentIdToMailbox.ContainsKey(currentAgent.id)) {
				MailboxModule comp = currentAgent.GetModule<MailboxModule>();
				if (comp == null) {
					comp = new MailboxModule();
					currentAgent.AddModule(comp);
				}
				_agentIdToMailbox[currentAgent.id] = comp;
			}
		}

		public override float Evaluate() {
			return _agentIdToMailbox[currentAgent.id].GetMail(AccessData<string>(GetParametersSymbol(0))) != null ? 1.0f : 0.0f;
		}

		protected Dictionary<uint, MailboxModule> _agentIdToMailbox = new Dictionary<uint, MailboxModule>();
	}
}
