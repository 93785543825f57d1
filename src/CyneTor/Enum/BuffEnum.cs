/*
 * Filter for effects: all of them, buffs only, or debuffs only.
 */
namespace CyneTor.Enum
{
	public enum BuffEnum
	{
		ALL,
		BUFF,
		DEBUFF
	}
}
