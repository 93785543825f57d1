/*
 * Order states; INIT is set to 4, matching its place after DISABLED (3), so SPLASH is 5 and ACTIVE
 * is 6.
 */
namespace CyneTor.Enum
{
	public enum OrderStateEnum
	{
		COOLDOWN,
		READY,
		NONE,
		DISABLED,
		INIT = 4,
		SPLASH,
		ACTIVE
	}
}
