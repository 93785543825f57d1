/*
 * Four mail actions share one per-agent cache of mailbox modules, set up by the base Initialize.
 * That Initialize gives the agent a new mailbox if it has none. The base action broadcasts a mail
 * carrying the sender and the text from the first parameter. The subclasses instead post a memo,
 * send mail to one agent or to each agent in a set, or fetch a mail by key and consume it. None of
 * the four Evaluate methods stops evaluation.
 */
using System;
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.Type;

namespace Fentanor.AI.FSM.Action
{
    public class PostBroadcastMailFSMAction : AbstractFSMAction
    {
        protected Dictionary<uint, MailboxModule> _agentIdToMailbox = new Dictionary<uint, MailboxModule>();

		public override void Initialize()
		{
			if(!_agentIdToMailbox.ContainsKey(currentAgent.id))
			{
                var mailbox = currentAgent.GetModule<MailboxModule>();
                // An agent with no mailbox gets a new one added, so the value cached below is
                // never null.
                if(mailbox==null)
                {
                    mailbox = new MailboxModule();
                    currentAgent.AddModule<MailboxModule>(mailbox);
                }

                _agentIdToMailbox[currentAgent.id] = mailbox;
			}
		}

        public override void Evaluate()
        {
            _agentIdToMailbox[currentAgent.id].Broadcast(new Mail(currentAgent, AccessData<string>(GetParametersSymbol(0))));
        }

        public override AbstractFSMAction Clone()
        {
            return new PostBroadcastMailFSMAction();
        }
    }

    public class PostMemoMailFSMAction : PostBroadcastMailFSMAction
    {
        public override void Evaluate()
        {
            _agentIdToMailbox[currentAgent.id].Memo(new Mail(currentAgent, AccessData<string>(GetParametersSymbol(0))));
        }

        public override AbstractFSMAction Clone()
        {
            return new PostMemoMailFSMAction();
        }
    }

    public class PostMailFSMAction : PostBroadcastMailFSMAction
    {
        public override void Evaluate()
        {
            // The first parameter may hold a single agent or an agent set; a single agent is
            // checked first, and if neither is present nothing is sent.
            if(HasData<Agent>(GetParametersSymbol(0))) _agentIdToMailbox[currentAgent.id].SendTo(AccessData<Agent>(GetParametersSymbol(0)), new Mail(currentAgent, AccessData<string>(GetParametersSymbol(1))));
            else if(HasData<AgentSet>(GetParametersSymbol(0)))
            {
                var agentSet = AccessData<AgentSet>(GetParametersSymbol(0));
                // Size is read once before the loop; each recipient then gets its own Mail with
                // the same sender and text.
                int size = agentSet.Count;
                
                for(int i = 0;i<size;i++) _agentIdToMailbox[currentAgent.id].SendTo(agentSet[i], new Mail(currentAgent, AccessData<string>(GetParametersSymbol(1))));
            }
        }

        public override AbstractFSMAction Clone()
        {
            return new PostMailFSMAction();
        }
    }

    public class ReadMailFSMAction : PostMailFSMAction
    {
		public override void Evaluate()
		{
			// Fetches the mail keyed by the string in the first parameter and consumes it, using
			// the mailbox cache and Initialize inherited through PostMailFSMAction.
			var mail = _agentIdToMailbox[currentAgent.id].GetMail(AccessData<string>(GetParametersSymbol(0)));
			_agentIdToMailbox[currentAgent.id].ConsumeMail(mail);
		}

        public override AbstractFSMAction Clone()
        {
            return new ReadMailFSMAction();
        }        
    }
}
