/*
 * Item data for a weapon with a family id, a tier and a small icon path; its constructor sets the
 * type to WEAPON.
 */
using CyneTor.Enum;

namespace CyneTor.Type
{
	public class WeaponItemConfig : ItemConfig
	{
		public uint familyId;
		public string tier = string.Empty;
		public string smallIconPath = string.Empty;

		public WeaponItemConfig()
		{
			type = ItemTypeEnum.WEAPON;
		}
	}
}
