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
		HARD
	}
}
