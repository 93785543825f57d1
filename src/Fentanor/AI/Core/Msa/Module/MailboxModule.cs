/*
 * Keeps each agent's received mails in arrival order and delivers new ones by adding them straight
 * into the recipients' mailboxes. Sending to an agent without a mailbox first creates and adds
 * one, so delivery does not depend on setup. The same Mail object is shared by every recipient,
 * and GetMail followed by ConsumeMail removes it from this box only.
 */
using System.Collections.Generic;

namespace Fentanor.AI.Core.Msa.Module
{
    public class Mail
    {
        public Agent sender;

        public string content;

        public Mail(Agent sender, string content)
        {
            this.sender = sender;
            this.content = content;
        }
    }

    /// <summary>
    /// MailboxModule: the mails an agent received, read by content. A memo goes to the agents of the
    /// sender's team, a broadcast to every agent of the environment.
    /// </summary>
    public class MailboxModule : AbstractModule
    {
        private List<Mail> _mails = new List<Mail>();

        public List<Mail> mails { get { return _mails; } }

        public Mail GetMail(string content)
        {
            for (int i = 0; i < _mails.Count; i++)
            {
                // Returns the oldest mail with exactly that content, so duplicate mails are
                // consumed one at a time.
                if (_mails[i].content == content) return _mails[i];
            }
            return null;
        }

        public void ConsumeMail(Mail mail)
        {
            // Removes one occurrence, matched by reference since Mail does not override equality.
            if (mail != null) _mails.Remove(mail);
        }

        internal void Receive(Mail mail)
        {
            _mails.Add(mail);
        }

        public void SendTo(Agent agent, Mail mail)
        {
            if (agent == null) return;
            MailboxModule mailbox = agent.GetModule<MailboxModule>();
            if (mailbox == null)
            {
                mailbox = new MailboxModule();
                agent.AddModule<MailboxModule>(mailbox);
            }
            mailbox.Receive(mail);
        }

        public void Broadcast(Mail mail)
        {
            if (_owner.environment == null) return;
            // The loop reads a snapshot array, so changes to the agent list during delivery do not
            // change who receives the mail.
            Agent[] agents = _owner.environment.agents.ToArray();
            for (int i = 0; i < agents.Length; i++)
            {
                // The sender is skipped, so it never receives its own broadcast.
                if (agents[i] != _owner) SendTo(agents[i], mail);
            }
        }

        public void Memo(Mail mail)
        {
            if (_owner.team == null) return;
            Agent[] agents = _owner.team.agents.ToArray();
            for (int i = 0; i < agents.Length; i++)
            {
                // The sender is skipped here as well, so a team of one sends nothing.
                if (agents[i] != _owner) SendTo(agents[i], mail);
            }
        }

        public override void Initialize(Environment environment)
        {
        }

        public override void Update(Environment environment)
        {
        }

        public override void Pause()
        {
        }

        public override void Resume()
        {
        }

        public override void Reset()
        {
            _mails.Clear();
        }

        public override global::System.Type Type()
        {
            return typeof(MailboxModule);
        }
    }
}
