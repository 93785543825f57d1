namespace CyneTor.Enum
{
	public enum GameModeEnum
	{
		TEST,
		CAMPAIGN,
		EVENT,
		PVP,
		NONE = TEST,
		TUTORIAL = TEST,
		/// <summary>
		/// MENU is 1, the same value as CAMPAIGN, so a CAMPAIGN check also matches MENU.
		/// </summary>
		MENU = 1	// the overlay id of the menus
	}
}
