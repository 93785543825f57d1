using Valmetec.Event;

namespace CyneTor.Event
{
	/// <summary>
	/// Event that identifies a store by uint id and an item within it by int index, used for buying
	/// or selecting.
	/// </summary>
	public class StoreEvent : ValmetecEvent
	{
		public static readonly int BUY_ITEM = EventIdProvider.GetNextId("StoreEvent.BUY_ITEM");
		public static readonly int SELECT_ITEM = EventIdProvider.GetNextId("StoreEvent.SELECT_ITEM");

		public uint storeId;
		public int itemIndex;

		public StoreEvent(int eventId, uint storeId, int itemIndex) : base(eventId)
		{
			this.storeId   = storeId;
			this.itemIndex = itemIndex;
		}
	}
}
