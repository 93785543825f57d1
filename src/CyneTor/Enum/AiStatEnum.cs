namespace CyneTor.Enum
{
	// Stat ids of the buffs the AI uses as signals; they lie past the 72 slots of the stats
	public enum AiStatEnum
	{
		/// <summary>
		/// The highest StatEnum id is 71, so 72 is the first free one.
		/// </summary>
		RESTORE_AP = 72
	}
}
