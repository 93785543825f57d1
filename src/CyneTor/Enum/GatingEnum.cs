namespace CyneTor.Enum
{
	public enum GatingParamTypeEnum
	{
		RANK,
		EXPERTISE,
		FACTION,
		WEAPON,
		ALIGNMENT,
		ROLE,
		LEVEL,
		MOD_LEVEL,
		GENDER
	}

	public enum GatingTypeEnum
	{
		SOFT,
		HARD,
		/// <summary>
		/// BUFF equals SOFT (0) and CLASS equals HARD (1); no check can tell either pair apart.
		/// </summary>
		BUFF = SOFT,	// a bonus for the soldiers that fit
		CLASS = HARD	// only the soldiers that fit
	}
}
