/*
 * Flavour that consumes the mail named by the first parameter's string and terminates in the same
 * evaluation. Initialize caches one mailbox per agent id. When the agent has no mailbox, it
 * creates a MailboxModule and attaches one first.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;
using System.Collections.Generic;

namespace Fentanor.AI.FSM.Flavour.Message
{
    public class ReadMailFSMFlavour : AbstractFSMFlavour
    {
        public override void Initialize()
        {
            // Agent
            if (!_agentIdToMailbox.ContainsKey(currentAgent.id))
            {
                var mailbox = currentAgent.GetModule<MailboxModule>();
                // Creating the module here lets Evaluate use the cached mailbox without a null
                // check.
                if (mailbox == null)
                {
                    mailbox = new MailboxModule();
                    currentAgent.AddModule<MailboxModule>(mailbox);
                }
                _agentIdToMailbox[currentAgent.id] = mailbox;
            }
        }
        public override void Evaluate()
        {
            _agentIdToMailbox[currentAgent.id].ConsumeMail(_agentIdToMailbox[currentAgent.id].GetMail(AccessData<string>(GetParametersSymbol(0))));
            Terminate();
        }
        public override AbstractFSMFlavour Clone()
        {
            return (new ReadMailFSMFlavour());
        }
        protected Dictionary<uint, MailboxModule> _agentIdToMailbox = new Dictionary<uint, MailboxModule>();
    }
}
