/*
 * Weapon range bands: short (0), medium and long.
 */
namespace CyneTor.Enum
{
	public enum WeaponRangeEnum
	{
		SHORT,
		MEDIUM,
		LONG
	}
}
