/*
 * Names four environments, with LOCAL as 0, the default value.
 */
namespace CyneTor.Enum
{
	public enum EnvironmentEnum
	{
		LOCAL,
		DEV02,
		SPRINT,
		STAGING,
	}
}
