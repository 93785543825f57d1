/*
 * Event that sets a boolean on the order at an int index, either showing it or locking it
 * depending on the id.
 */
using Valmetec.Event;

namespace CyneTor.Event
{
    public class OrderBoolEvent : ValmetecEvent
    {
        public static readonly int ORDER_SHOW = EventIdProvider.GetNextId("OrderShowEvent.ORDER_SHOW");
        public static readonly int ORDER_LOCK = EventIdProvider.GetNextId("OrderShowEvent.ORDER_LOCK");        

        public int index;
        public bool value;
        
        public OrderBoolEvent(int eventId, int index, bool value) : base(eventId)
        {
            this.index  = index;
            this.value  = value;
        }
    }
}
