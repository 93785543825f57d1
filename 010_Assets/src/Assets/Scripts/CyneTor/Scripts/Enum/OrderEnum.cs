namespace CyneTor.Enum
{
	public enum OrderStateEnum
	{
		COOLDOWN,
		READY,
		INIT = 4,
		SPLASH,
		ACTIVE
	}
}
