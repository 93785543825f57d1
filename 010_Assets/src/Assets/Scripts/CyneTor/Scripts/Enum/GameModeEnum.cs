namespace CyneTor.Enum
{
	public enum GameModeEnum
	{
		TEST,
		CAMPAIGN,
		EVENT,
		PVP
	}
}
