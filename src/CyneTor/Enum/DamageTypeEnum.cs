namespace CyneTor.Enum
{
	public enum DamageTypeEnum
	{
		NORMAL, // generic damage given by shooting (physc attack), the only once dependant of dps
		ABILITY, // generic damage given by ability
		NORMAL_CRITICAL, // chance to happen if comes from GunBehaviour
		HEAL, // result of some heal ability
		TRUE_DAMAGE, // no defense or attack is taken into account
		ABILITY_CRITICAL,
		/// <summary>
		/// NORMAL_DAMAGE is an alias of NORMAL, value 0, which is also the default.
		/// </summary>
		NORMAL_DAMAGE = NORMAL
	}
}
