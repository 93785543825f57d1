namespace CyneTor.Enum
{
	/// <summary>
	/// ALL is 0, so an unset scope reads as ALL.
	/// </summary>
	public enum TeamScopeEnum
	{
		ALL,
		ALLY,	// Same team as thebuffer
		ENEMY,	// Opponent team as the buffer
	}
}
