/*
 * Maps StatEnum and UlongStatEnum values to the names the Stat arrays use. Each member is a cast
 * of a StatEnum or UlongStatEnum member, so its number moves with that enum and is never set here.
 * The Value extensions return a member as a plain int, which is the form needed to index the
 * arrays.
 */
using CyneTor.Enum;

namespace CyneTor.Type
{
    /// <summary>
    /// Parent-stat ids of the Stat array: the StatEnum values under their Stat names.
    /// The base, level increment and grade mod increment follow at +1, +2, +3.
    /// </summary>
    public enum PSStatTypeEnum
    {
        /// <summary>
        /// The three parent stats. Per the summary, the values from +1 to +3 after each of them
        /// belong to that stat, so the next id must not fall inside that range.
        /// </summary>
        Offense = (int)StatEnum.PS_OFFENSE,
        Defense = (int)StatEnum.PS_DEFENSE,
        Special = (int)StatEnum.PS_SPECIAL
    }

    /// <summary>
    /// Battle-stat ids of the Stat array: the StatEnum values under their Stat names.
    /// The base and mod follow at +1, +2.
    /// </summary>
    public enum BSStatTypeEnum
    {
        /// <summary>
        /// From here to Potency, the StatEnum members carry a BS_ prefix; the members after that
        /// use StatEnum names without it.
        /// </summary>
        Dmg = (int)StatEnum.BS_DMG,
        CritChance = (int)StatEnum.BS_CRIT_CHANCE,
        CritBonus = (int)StatEnum.BS_CRIT_BONUS,
        Armor = (int)StatEnum.BS_ARMOR,
        Hp = (int)StatEnum.BS_HP,
        SkillArmor = (int)StatEnum.BS_SKILL_ARMOR,
        SkillDmg = (int)StatEnum.BS_SKILL_DMG,
        Cooldown = (int)StatEnum.BS_COOLDOWN,
        Tenacity = (int)StatEnum.BS_TENACITY,
        Potency = (int)StatEnum.BS_POTENCY,
        /// <summary>
        /// From Threat on, the names have no BS_ prefix, but they are still battle stats in the
        /// same array.
        /// </summary>
        Threat = (int)StatEnum.THREAT,
        DamageReduction = (int)StatEnum.DAMAGE_REDUCTION,
        CoverResistance = (int)StatEnum.COVER_RESISTANCE,
        Speed = (int)StatEnum.SPEED,
        HealReceived = (int)StatEnum.HEAL_RECEIVED,
        DamageToMovingTarget = (int)StatEnum.DAMAGE_TO_MOVING_TARGET,
        DamageToCrowdControlledTarget = (int)StatEnum.DAMAGE_TO_CROWD_CONTROLLED_TARGET,
        /// <summary>
        /// The ImmuneTo members are mixed in with the numeric stats and read from the same array.
        /// </summary>
        ImmuneToBlind = (int)StatEnum.IMMUNE_TO_BLIND,
        ImmuneToRoot = (int)StatEnum.IMMUNE_TO_ROOT,
        ImmuneToSilence = (int)StatEnum.IMMUNE_TO_SILENCE,
        ImmuneToStun = (int)StatEnum.IMMUNE_TO_STUN,
        WeaponMagazineSize = (int)StatEnum.WEAPON_MAGAZINE_SIZE,
        WeaponShootPerSeconds = (int)StatEnum.WEAPON_SHOOT_PER_SECONDS,
        WeaponRangeCurveModifier = (int)StatEnum.WEAPON_RANGE_CURVE_MODIFIER,
        WeaponMaxRange = (int)StatEnum.WEAPON_MAX_RANGE,
        WeaponReloadTime = (int)StatEnum.WEAPON_RELOAD_TIME,
        WeaponCurrentMagazineSize = (int)StatEnum.WEAPON_CURRENT_MAGAZINE_SIZE,
        WeaponCanMoveWhileShoot = (int)StatEnum.WEAPON_CAN_MOVE_WHILE_SHOOT,
        /// <summary>
        /// The damage percent lives here in the Stat array, while the layer mask itself lives in
        /// the separate mask array.
        /// </summary>
        AttackingLayerDamagePercent = (int)StatEnum.ATTACKING_LAYER_DAMAGE_PERCENT,
        ImmuneToHemorrhage = (int)StatEnum.IMMUNE_TO_HEMORRHAGE,
        ImmuneToBurn = (int)StatEnum.IMMUNE_TO_BURN,
        ImmuneToInvincible = (int)StatEnum.IMMUNE_TO_INVINCIBLE,
        ImmuneToHack = (int)StatEnum.IMMUNE_TO_HACK,
        ImmuneToTaunt = (int)StatEnum.IMMUNE_TO_TAUNT,
        ImmuneToStealth = (int)StatEnum.IMMUNE_TO_STEALTH,
        AOEDamageReduction = (int)StatEnum.AOE_DAMAGE_REDUCTION,
        ImmuneToFear = (int)StatEnum.IMMUNE_TO_FEAR,
        ThreatAsTarget = (int)StatEnum.THREAT_AS_TARGET,
        WeaponArmorPenetration = (int)StatEnum.WEAPON_ARMOR_PENETRATION,
        ImmuneToNegativeEffects = (int)StatEnum.IMMUNE_TO_NEGATIVE_EFFECTS
    }

    /// <summary>
    /// Mask ids of the Stat mask array: the UlongStatEnum values.
    /// </summary>
    public enum StatMaskSizeEnum
    {
        /// <summary>
        /// A ulong mask id. It indexes the mask array, not the Stat array.
        /// </summary>
        AttackingLayerMask = (int)UlongStatEnum.ATTACKING_LAYER_MASK
    }

    public static class StatTypeEnumExtension
    {
        /// <summary>
        /// Gives the id as an int, so callers can index the Stat array without writing a cast.
        /// </summary>
        public static int Value(this PSStatTypeEnum statType)
        {
            return (int)statType;
        }

        public static int Value(this BSStatTypeEnum statType)
        {
            return (int)statType;
        }
    }
}
