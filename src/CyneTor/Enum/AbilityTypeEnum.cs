/*
 * Bit flags for ability kinds: OFFENSIVE is 1, DEFENSIVE 2, ALL their union 3, and NON_OFFENSIVE
 * another name for 2.
 */
namespace CyneTor.Enum
{
	public enum AbilityTypeEnum
	{
		OFFENSIVE = 1,
		DEFENSIVE = 1 << 1,
		ALL = 1 | 1 << 1,
		NON_OFFENSIVE = DEFENSIVE
	}
}
