using System;

namespace CyneTor.Enum
{
    /// <summary>
    /// All stat needs to be assigned with an integer
    /// </summary>
    public enum StatEnum : uint
    {
        ////////////////////////////
        /// Combat Stats		  //
        /// Normal                //
        ////////////////////////////
        BS_DMG = 4u,     // soldier dmg

        /// <summary>
        /// Ids are set explicitly and out of order, so moving lines changes nothing; the highest id
        /// is 71.
        /// </summary>
        BS_CRIT_BONUS = 10,   // dmg bonus on crit

        DAMAGE_TO_MOVING_TARGET = 47,

        DAMAGE_TO_CROWD_CONTROLLED_TARGET = 48,

        WEAPON_MAGAZINE_SIZE = 53,

        WEAPON_SHOOT_PER_SECONDS = 54,

        WEAPON_RANGE_CURVE_MODIFIER = 55,

        WEAPON_MAX_RANGE = 56,

        WEAPON_RELOAD_TIME = 57,

        WEAPON_CURRENT_MAGAZINE_SIZE = 58,

        WEAPON_CAN_MOVE_WHILE_SHOOT = 59,

        ATTACKING_LAYER_DAMAGE_PERCENT = 60,
        WEAPON_ARMOR_PENETRATION = 70,

        /// <summary>
        /// Two names with the same number become aliases of one stat, so each new id must be
        /// unused.
        /// </summary>
        BS_ARMOR = 17,   // soldier armor percentage
        BS_HP = 20,   // soldier health

        BS_SKILL_ARMOR = 23,   // soldier armor percentage vs skill

        DAMAGE_REDUCTION = 43,

        /// <summary>
        /// The IMMUNE_TO_* ids are reused as StatusEnum values, so renumbering one moves its status
        /// too.
        /// </summary>
        IMMUNE_TO_BLIND = 49, // Ability based crowd control
        IMMUNE_TO_ROOT = 50,
        IMMUNE_TO_SILENCE = 51,
        IMMUNE_TO_STUN = 52,
        IMMUNE_TO_HEMORRHAGE = 61,
        IMMUNE_TO_BURN = 62,
        IMMUNE_TO_INVINCIBLE = 63,
        IMMUNE_TO_HACK = 64,
        IMMUNE_TO_TAUNT = 65,
        IMMUNE_TO_STEALTH = 66,
        AOE_DAMAGE_REDUCTION = 67,
        IMMUNE_TO_FEAR = 68,
        IMMUNE_TO_NEGATIVE_EFFECTS = 71,

        ////////////////////////////
        /// Combat Stats		  //
        /// Special               //
        ////////////////////////////
        BS_SKILL_DMG = 30,   // skill dmg %
        BS_CRIT_CHANCE = 7,    // chance for a critical hit
        BS_COOLDOWN = 33,   // effect of CD over skills, ...
        BS_TENACITY = 36,   // debuff control time (enemy on me)
        BS_POTENCY = 39,   // efficiency of debuffs and buffs

        SPEED = 45, // speed
        COVER_RESISTANCE = 44, // out of cover by impact
        HEAL_RECEIVED = 46,
        THREAT_AS_TARGET = 69,

        THREAT = 42,

        ////////////////////////////
        /// Level 4 Stats		  //
        ////////////////////////////
        PS_OFFENSE = 0,    //score in dmg-related skills
        PS_DEFENSE = 13,   //score in hp-related skills
        PS_SPECIAL = 26,   //score in other skills

        /// <summary>
        /// These are aliases; each has the same id as its PS_ name.
        /// </summary>
        GLOBAL_STAT_POINT_OFFENSE = PS_OFFENSE,
        GLOBAL_STAT_POINT_DEFENSE = PS_DEFENSE,
        GLOBAL_STAT_POINT_SPECIAL = PS_SPECIAL
    }

    public enum UlongStatEnum : uint
    {
        /// <summary>
        /// Uses separate numbering; 0 here is not PS_OFFENSE.
        /// </summary>
        ATTACKING_LAYER_MASK = 0
    }

    public enum StatusEnum : uint
    {
        /// <summary>
        /// Each status takes the id of the stat that gives immunity to it; for example, BLIND is
        /// 49. IMMUNE_TO_NEGATIVE_EFFECTS (71) has no status.
        /// </summary>
        BLIND = (uint)StatEnum.IMMUNE_TO_BLIND,
        ROOT = (uint)StatEnum.IMMUNE_TO_ROOT,
        SILENCE = (uint)StatEnum.IMMUNE_TO_SILENCE,
        STUN = (uint)StatEnum.IMMUNE_TO_STUN,
        HEMORRHAGE = (uint)StatEnum.IMMUNE_TO_HEMORRHAGE,
        BURN = (uint)StatEnum.IMMUNE_TO_BURN,
        INVINCIBLE = (uint)StatEnum.IMMUNE_TO_INVINCIBLE,
        HACK = (uint)StatEnum.IMMUNE_TO_HACK,
        TAUNT = (uint)StatEnum.IMMUNE_TO_TAUNT,
        STEALTH = (uint)StatEnum.IMMUNE_TO_STEALTH,
        FEAR = (uint)StatEnum.IMMUNE_TO_FEAR,
    }
}
