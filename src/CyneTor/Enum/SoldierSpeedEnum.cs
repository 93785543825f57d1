/*
 * Soldier movement speed modes, with DEFAULT as 0.
 */
namespace CyneTor.Enum
{
	public enum SoldierSpeedEnum
	{
		DEFAULT,
		STRAF,
		SPRINT
	}
}
