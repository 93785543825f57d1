/*
 * Event that carries a single uint item id under one of three ids, covering finding an item,
 * resetting that search, and a quick purchase.
 */
using Valmetec.Event;

namespace CyneTor.Event
{
    public class ItemEvent : ValmetecEvent
    {
        public static readonly int FIND_ITEM = EventIdProvider.GetNextId("ItemEvent.FIND");
        public static readonly int RESET_FIND_ITEM = EventIdProvider.GetNextId("ItemEvent.RESET");
        public static readonly int BUY_QUICK_ITEM = EventIdProvider.GetNextId("ItemEvent.BUY_QUICK_ITEM");

        public uint itemId;
        
        public ItemEvent(int eventId, uint itemId) : base(eventId)
        {
            this.itemId = itemId;
        }
    }
}
