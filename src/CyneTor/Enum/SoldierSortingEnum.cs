namespace CyneTor.Enum
{
	public enum SoldierSortingEnum
	{
		POWER,            // Divided by team power (left, bigger is better)
		NAME,             // Alphabetical (A to Z from top to bottom)
		WEAPON_RARITY,    // Divided by weapon rarity (left, bigger is better)
		/// <summary>
		/// BY_POWER is an alias of POWER, 0, which is also the default.
		/// </summary>
		BY_POWER = POWER
	}
}
