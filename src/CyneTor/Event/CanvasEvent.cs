/*
 * Event announcing that a canvas was added or removed for an agent, keyed by the agent's numeric
 * id. The GameObject is optional and stays null when omitted.
 */
using Valmetec.Event;
using UnityEngine;

namespace CyneTor.Event
{
    public class CanvasEvent : ValmetecEvent
    {
        public static readonly int CANVAS_ADDED = EventIdProvider.GetNextId("CanvasEvent.CANVAS_ADDED");
        public static readonly int CANVAS_REMOVED = EventIdProvider.GetNextId("CanvasEvent.CANVAS_REMOVED");
        
        public uint agentId;
        public GameObject go;

        public CanvasEvent(int eventId, uint agentId, GameObject go = null) : base(eventId)
        {
            this.agentId = agentId;
            this.go = go;
        }
    }
}
