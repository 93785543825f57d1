/*
 * Item data with a tier string; its constructor sets the type to MOD.
 */
using CyneTor.Enum;

namespace CyneTor.Type
{
	public class GearItemConfig : ItemConfig
	{
		public string tier = string.Empty;

		public GearItemConfig()
		{
			type = ItemTypeEnum.MOD;
		}
	}
}
