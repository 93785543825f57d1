/*
 * Event reporting an order pick for a game mode. It holds one uint value in pickedOrderIds
 * alongside an int orderNumber, and the constructor takes them in the opposite order to the
 * fields.
 */
using Valmetec.Event;
using CyneTor.Enum;

namespace CyneTor.Event
{
    public class PickOrderEvent : ValmetecEvent
    {
        public static readonly int PICK_ORDERS = EventIdProvider.GetNextId("PickOrderEvent.PICK_ORDERS");
        
        public uint pickedOrderIds;
        public int  orderNumber;
        
        public GameModeEnum gameModeEnum;
        
        public PickOrderEvent(int eventId, GameModeEnum gameModeEnum, int orderNumber, uint pickedOrderIds) : base(eventId)
        {
            this.gameModeEnum   = gameModeEnum;
            this.pickedOrderIds = pickedOrderIds;
            this.orderNumber    = orderNumber;
        }
    }
}
