/*
 * Two independent event types for orders. OrderEvent carries only an id, for selection setup and
 * battle pause or resume. OrderStateEvent derives straight from ValmetecEvent rather than
 * OrderEvent and pairs an order index with a new OrderStateEnum value.
 */
using Valmetec.Event;
using CyneTor.Enum;

namespace CyneTor.Event
{
    public class OrderEvent : ValmetecEvent
    {
        public static readonly int INIT_SELECTION = EventIdProvider.GetNextId("OrderEvent.INIT_SELECTION");

        public static readonly int PAUSE_BATTLE = EventIdProvider.GetNextId("OrderEvent.PAUSE_BATTLE");
        public static readonly int RESUME_BATTLE = EventIdProvider.GetNextId("OrderEvent.RESUME_BATTLE");

        public OrderEvent(int eventId) : base(eventId)
        {
        }
    }

    /// <summary>
    /// Defines its own CHANGE_STATE id, so listeners match it separately from the ids on
    /// OrderEvent.
    /// </summary>
    public class OrderStateEvent : ValmetecEvent
    {
        public static readonly int CHANGE_STATE = EventIdProvider.GetNextId("OrderEvent.CHANGE_STATE");

        public int index;
        public OrderStateEnum state;
        
        public OrderStateEvent(int eventId, int index, OrderStateEnum state) : base(eventId)
        {
            this.index = index;
            this.state = state;
        }
    }
    
}
