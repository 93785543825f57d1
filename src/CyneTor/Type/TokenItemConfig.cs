/*
 * Item data that links to a soldier by id and reference number; its type is SOLDIER_TOKEN.
 */
using CyneTor.Enum;

namespace CyneTor.Type
{
	public class TokenItemConfig : ItemConfig
	{
		public uint soldierId;
		public int soldierReferenceId;

		public TokenItemConfig()
		{
			type = ItemTypeEnum.SOLDIER_TOKEN;
		}
	}
}
