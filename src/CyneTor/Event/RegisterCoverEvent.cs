/*
 * Event that hands a CoverSmartObjectComponent to listeners under REGISTER_COVER; the component
 * reference is stored as passed.
 */
using Valmetec.Event;
using CyneTor.AiSmartObject;

namespace CyneTor.Event
{
    public class RegisterCoverEvent : ValmetecEvent
    {
        public static readonly int REGISTER_COVER = EventIdProvider.GetNextId("RegisterCoverEvent.REGISTER_COVER");
        
        public CoverSmartObjectComponent cover;
        
        public RegisterCoverEvent(int eventId, CoverSmartObjectComponent cover) : base(eventId)
        {
            this.cover = cover;
        }
    }
}
