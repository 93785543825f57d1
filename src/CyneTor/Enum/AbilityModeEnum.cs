/*
 * Lists the three modes an ability can run in, numbered 0 to 2.
 */
namespace CyneTor.Enum
{
	public enum AbilityModeEnum
	{
		PASSIVE,
		ACTIVE,
		TOGGLE,
	}
}
