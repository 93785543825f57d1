/*
 * Event that carries one agent's GameObject, controller, model and numeric id under one of three
 * ids taken from EventIdProvider. The constructor sets only the id; the sender fills the public
 * payload fields afterwards.
 */
using Fentanor.AI.Controller;
using Fentanor.AI.Core;
using Fentanor.AI.Core.Msa;
using Valmetec.Event;
using UnityEngine;

namespace CyneTor.Event
{
    public class AgentEvent : ValmetecEvent
    {
        public static readonly int DESTROY_AGENT = EventIdProvider.GetNextId("AgentEvent.DESTROY_AGENT");
        public static readonly int AGENT_IS_DEAD = EventIdProvider.GetNextId("AgentEvent.AGENT_IS_DEAD");
        public static readonly int AGENT_IS_READY  = EventIdProvider.GetNextId("AgentEvent.AGENT_IS_READY");

        public GameObject targetAgentGameObject;
        public AgentController targetAgentController;
        public Agent targetAgent;
        public uint agentId;

        public AgentEvent(int eventId) : base(eventId)
        {
        }
    }
}
