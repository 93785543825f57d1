/*
 * Weapon slots; PRIMARY is another name for MAIN (0).
 */
namespace CyneTor.Enum
{
	public enum WeaponSlotEnum
	{
		MAIN,
		ACTIVE,
		PASSIVE,
		PRIMARY = MAIN
	}
}
