namespace CyneTor.Enum
{
	public enum TraitTypeEnum
	{
		TRAIT,
		LEADER_PASSIVE,
	}
}
