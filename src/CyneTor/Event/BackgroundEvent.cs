/*
 * Event that pairs an application state with a texture. It is sent under either the ADD or the
 * REMOVE id, and the constructor requires both values.
 */
using Valmetec.Event;
using CyneTor.Type.Enum;
using UnityEngine;

namespace CyneTor.Event
{
    public class BackgroundEvent : ValmetecEvent
    {
        public static readonly int ADD = EventIdProvider.GetNextId("BackgroundEvent.ADD");
        public static readonly int REMOVE = EventIdProvider.GetNextId("BackgroundEvent.REMOVE");
        
        /// <summary>
        /// State the texture belongs to; the same pair is sent for adding and for removing.
        /// </summary>
        public ApplicationStateEnum state;
        public Texture2D texture;

        public BackgroundEvent(int eventId, ApplicationStateEnum state, Texture2D texture) : base(eventId)
        {
            this.state = state;
            this.texture = texture;
        }
    }
}
