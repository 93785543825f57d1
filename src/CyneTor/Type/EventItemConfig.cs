/*
 * Item data whose constructor sets the type to EVENT, with giftable and recharge flags added.
 */
using CyneTor.Enum;

namespace CyneTor.Type
{
	public class EventItemConfig : ItemConfig
	{
		public bool giftable;
		public bool recharge;

		public EventItemConfig()
		{
			type = ItemTypeEnum.EVENT;
		}
	}
}
