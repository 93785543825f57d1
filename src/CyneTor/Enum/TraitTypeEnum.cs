namespace CyneTor.Enum
{
	public enum TraitTypeEnum
	{
		TRAIT,
		LEADER_PASSIVE,
		DEFAULT = TRAIT,
		/// <summary>
		/// PLAYER equals TRAIT (0) and SOLDIER equals LEADER_PASSIVE (1); they are aliases, not new
		/// values.
		/// </summary>
		PLAYER = TRAIT,				// the first trait of a soldier
		SOLDIER = LEADER_PASSIVE	// the next ones
	}
}
