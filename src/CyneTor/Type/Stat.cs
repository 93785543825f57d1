/*
 * Holds a unit's numbers in one flat float array indexed by parent-stat and battle-stat enum
 * values, plus a small ulong mask array and an eleven-entry rank array. Each parent stat owns four
 * consecutive slots: its value, then base, level increment and grade-mod increment. Each battle
 * stat that has derived values owns three: value, base and mod. The static dictionaries record
 * those same offsets, each stat's parent and its display decimals, so code can walk stats by id
 * instead of by property. The named properties read and write the array slots directly, and the
 * copy constructor and Copy duplicate all three arrays element by element.
 */
using System.Collections.Generic;

namespace CyneTor.Type
{
    /// <summary>
    /// Every property resolves to an array slot computed as an enum value plus a fixed offset, so
    /// the enum values must leave room. A parent stat needs three free slots after its own id, and
    /// a battle stat with base and mod needs two. Otherwise two differently named properties would
    /// read and write the same float.
    /// </summary>
    public class Stat
    {
        // Parent-Stat (PS)
        public static readonly string PS_OFFENSE_BASE = "PS_OFFENSE_BASE";
        /// <summary>
        /// These string keys each hold text identical to their field name. By name they line up
        /// with the parent-stat properties at offsets +2 (level increment) and +3 (grade-mod
        /// increment).
        /// </summary>
        public static readonly string PS_OFFENSE_LVL_INC = "PS_OFFENSE_LVL_INC";
        public static readonly string PS_OFFENSE_GRADE_MOD_INC = "PS_OFFENSE_GRADE_MOD_INC";

        // Battle-Stat (BS)
        public static readonly string BS_DMG_BASE = "BS_DMG_BASE";
        /// <summary>
        /// Battle-stat keys come in BASE/MOD pairs, matching by name the bs...Base property at +1
        /// and the bs...Mod property at +2 of the same stat.
        /// </summary>
        public static readonly string BS_DMG_MOD = "BS_DMG_MOD";

        public static readonly string BS_CRIT_BONUS_BASE = "BS_CRIT_BONUS_BASE";
        public static readonly string BS_CRIT_BONUS_MOD = "BS_CRIT_BONUS_MOD";

        // Parent-Stat
        public static readonly string PS_DEFENSE_BASE = "PS_DEFENSE_BASE";
        public static readonly string PS_DEFENSE_LVL_INC = "PS_DEFENSE_LVL_INC";
        public static readonly string PS_DEFENSE_GRADE_MOD_INC = "PS_DEFENSE_GRADE_MOD_INC";

        // Battle-Stat
        public static readonly string BS_ARMOR_BASE = "BS_ARMOR_BASE";
        public static readonly string BS_ARMOR_MOD = "BS_ARMOR_MOD";

        public static readonly string BS_HP_BASE = "BS_HP_BASE";
        public static readonly string BS_HP_MOD = "BS_HP_MOD";

        public static readonly string BS_SKILL_ARMOR_BASE = "BS_SKILL_ARMOR_BASE";
        public static readonly string BS_SKILL_ARMOR_MOD = "BS_SKILL_ARMOR_MOD";

        // Parent-Stat
        public static readonly string PS_SPECIAL_BASE = "PS_SPECIAL_BASE";
        public static readonly string PS_SPECIAL_LVL_INC = "PS_SPECIAL_LVL_INC";
        public static readonly string PS_SPECIAL_GRADE_MOD_INC = "PS_SPECIAL_GRADE_MOD_INC";

        // Battle-Stat
        public static readonly string BS_SKILL_DMG_BASE = "BS_SKILL_DMG_BASE";
        public static readonly string BS_SKILL_DMG_MOD = "BS_SKILL_DMG_MOD";

        public static readonly string BS_CRIT_CHANCE_BASE = "BS_CRIT_CHANCE_BASE";
        public static readonly string BS_CRIT_CHANCE_MOD = "BS_CRIT_CHANCE_MOD";

        public static readonly string BS_COOLDOWN_BASE = "BS_COOLDOWN_BASE";
        public static readonly string BS_COOLDOWN_MOD = "BS_COOLDOWN_MOD";

        public static readonly string BS_TENACITY_BASE = "BS_TENACITY_BASE";
        public static readonly string BS_TENACITY_MOD = "BS_TENACITY_MOD";

        public static readonly string BS_POTENCY_BASE = "BS_POTENCY_BASE";
        public static readonly string BS_POTENCY_MOD = "BS_POTENCY_MOD";

        // Misc
        public static readonly string THREAT = "THREAT";
        public static readonly string PS_RANKS = "PS_RANKS";

        // Get parent-stats
        public static readonly List<int> PARENT_STAT_IDS = new List<int>(){
                   PSStatTypeEnum.Offense.Value(),
                   PSStatTypeEnum.Defense.Value(),
                   PSStatTypeEnum.Special.Value(),
               };

        // Get battle-stats
        public static readonly List<int> BATTLE_STAT_IDS = new List<int>(){
                   BSStatTypeEnum.Dmg.Value(),
                   BSStatTypeEnum.CritBonus.Value(),
                   BSStatTypeEnum.Armor.Value(),
                   BSStatTypeEnum.Hp.Value(),
                   BSStatTypeEnum.SkillArmor.Value(),
                   BSStatTypeEnum.SkillDmg.Value(),
                   BSStatTypeEnum.CritChance.Value(),
                   BSStatTypeEnum.Cooldown.Value(),
                   BSStatTypeEnum.Tenacity.Value(),
                   BSStatTypeEnum.Potency.Value(),
               };

        // BS stats that are percentage and require an additional mod computation
        public static readonly List<int> PERCENTAGE_STAT_IDS = new List<int>(){
                   BSStatTypeEnum.CritBonus.Value(),
                   BSStatTypeEnum.CritChance.Value(),
                   BSStatTypeEnum.Cooldown.Value(),
               };

        // Get Config for parent stats
        public static readonly Dictionary<int, int> PARENT_STAT_ID_TO_PARENT_STAT_BASE_ID = new Dictionary<int, int>(){
                   {PSStatTypeEnum.Offense.Value(), PSStatTypeEnum.Offense.Value()+1},
                   {PSStatTypeEnum.Defense.Value(), PSStatTypeEnum.Defense.Value()+1},
                   {PSStatTypeEnum.Special.Value(), PSStatTypeEnum.Special.Value()+1},
               };

        /// <summary>
        /// The level increment sits two past the parent id. For an Offense value of 10 the entry
        /// would be 10 → 12, mirroring the +2 offset psOffenseLvlInc uses.
        /// </summary>
        public static readonly Dictionary<int, int> PARENT_STAT_ID_TO_PARENT_STAT_LVL_INC_ID = new Dictionary<int, int>(){
                   {PSStatTypeEnum.Offense.Value(), PSStatTypeEnum.Offense.Value()+2},
                   {PSStatTypeEnum.Defense.Value(), PSStatTypeEnum.Defense.Value()+2},
                   {PSStatTypeEnum.Special.Value(), PSStatTypeEnum.Special.Value()+2},
               };

        /// <summary>
        /// Offset three matches the GradeModInc properties. Together with the base map (+1) and the
        /// level-increment map (+2), a parent stat spans four slots starting at its own id.
        /// </summary>
        public static readonly Dictionary<int, int> PARENT_STAT_ID_TO_PARENT_STAT_GRADE_MODE_INC_ID = new Dictionary<int, int>(){
                   {PSStatTypeEnum.Offense.Value(), PSStatTypeEnum.Offense.Value()+3},
                   {PSStatTypeEnum.Defense.Value(), PSStatTypeEnum.Defense.Value()+3},
                   {PSStatTypeEnum.Special.Value(), PSStatTypeEnum.Special.Value()+3},
               };

        // Get config for battle stats
        public static readonly Dictionary<int, int> BATTLE_STAT_ID_TO_BATTLE_STAT_BASE_ID = new Dictionary<int, int>(){
                   {BSStatTypeEnum.Dmg.Value(), BSStatTypeEnum.Dmg.Value()+1},
                   {BSStatTypeEnum.CritBonus.Value(), BSStatTypeEnum.CritBonus.Value()+1},
                   {BSStatTypeEnum.Armor.Value(), BSStatTypeEnum.Armor.Value()+1},
                   {BSStatTypeEnum.Hp.Value(), BSStatTypeEnum.Hp.Value()+1},
                   {BSStatTypeEnum.SkillArmor.Value(), BSStatTypeEnum.SkillArmor.Value()+1},
                   {BSStatTypeEnum.SkillDmg.Value(), BSStatTypeEnum.SkillDmg.Value()+1},
                   {BSStatTypeEnum.CritChance.Value(), BSStatTypeEnum.CritChance.Value()+1},
                   {BSStatTypeEnum.Cooldown.Value(), BSStatTypeEnum.Cooldown.Value()+1},
                   {BSStatTypeEnum.Tenacity.Value(), BSStatTypeEnum.Tenacity.Value()+1},
                   {BSStatTypeEnum.Potency.Value(), BSStatTypeEnum.Potency.Value()+1},
               };

        /// <summary>
        /// Offset two is the Mod slot of each battle stat, for example bsDmgMod. Only the ten stats
        /// listed in BATTLE_STAT_IDS have base and mod slots; the other stat properties own a
        /// single slot.
        /// </summary>
        public static readonly Dictionary<int, int> BATTLE_STAT_ID_TO_BATTLE_STAT_INC_ID = new Dictionary<int, int>(){
                   {BSStatTypeEnum.Dmg.Value(), BSStatTypeEnum.Dmg.Value()+2},
                   {BSStatTypeEnum.CritBonus.Value(), BSStatTypeEnum.CritBonus.Value()+2},
                   {BSStatTypeEnum.Armor.Value(), BSStatTypeEnum.Armor.Value()+2},
                   {BSStatTypeEnum.Hp.Value(), BSStatTypeEnum.Hp.Value()+2},
                   {BSStatTypeEnum.SkillArmor.Value(), BSStatTypeEnum.SkillArmor.Value()+2},
                   {BSStatTypeEnum.SkillDmg.Value(), BSStatTypeEnum.SkillDmg.Value()+2},
                   {BSStatTypeEnum.CritChance.Value(), BSStatTypeEnum.CritChance.Value()+2},
                   {BSStatTypeEnum.Cooldown.Value(), BSStatTypeEnum.Cooldown.Value()+2},
                   {BSStatTypeEnum.Tenacity.Value(), BSStatTypeEnum.Tenacity.Value()+2},
                   {BSStatTypeEnum.Potency.Value(), BSStatTypeEnum.Potency.Value()+2},
               };

        /// <summary>
        /// Covers only those ten three-slot battle stats: two under Offense, three under Defense
        /// and five under Special. STAT_ID_TO_PARENT_STAT_ID repeats these pairs and adds the
        /// single-slot stats. Any repeated key in one of these initializers throws when the class's
        /// static fields are first initialized.
        /// </summary>
        public static readonly Dictionary<int, int> BATTLE_STAT_ID_TO_PARENT_STAT_ID = new Dictionary<int, int>(){
                   {BSStatTypeEnum.Dmg.Value(), PSStatTypeEnum.Offense.Value()},
                   {BSStatTypeEnum.CritBonus.Value(), PSStatTypeEnum.Offense.Value()},

                   {BSStatTypeEnum.Armor.Value(), PSStatTypeEnum.Defense.Value()},
                   {BSStatTypeEnum.Hp.Value(), PSStatTypeEnum.Defense.Value()},
                   {BSStatTypeEnum.SkillArmor.Value(), PSStatTypeEnum.Defense.Value()},

                   {BSStatTypeEnum.SkillDmg.Value(), PSStatTypeEnum.Special.Value()},
                   {BSStatTypeEnum.CritChance.Value(), PSStatTypeEnum.Special.Value()},
                   {BSStatTypeEnum.Cooldown.Value(), PSStatTypeEnum.Special.Value()},
                   {BSStatTypeEnum.Tenacity.Value(), PSStatTypeEnum.Special.Value()},
                   {BSStatTypeEnum.Potency.Value(), PSStatTypeEnum.Special.Value()},
               };

        // ALL stats with corresponding parent stat
        public static readonly Dictionary<int, int> STAT_ID_TO_PARENT_STAT_ID = new Dictionary<int, int>(){
                   {BSStatTypeEnum.Dmg.Value(), PSStatTypeEnum.Offense.Value()},
                   {BSStatTypeEnum.CritBonus.Value(), PSStatTypeEnum.Offense.Value()},
                   {BSStatTypeEnum.DamageToMovingTarget.Value(), PSStatTypeEnum.Offense.Value()},
                   {BSStatTypeEnum.DamageToCrowdControlledTarget.Value(), PSStatTypeEnum.Offense.Value()},
                   {BSStatTypeEnum.WeaponMagazineSize.Value(), PSStatTypeEnum.Offense.Value()},
                   {BSStatTypeEnum.WeaponShootPerSeconds.Value(), PSStatTypeEnum.Offense.Value()},
                   {BSStatTypeEnum.WeaponRangeCurveModifier.Value(), PSStatTypeEnum.Offense.Value()},
                   {BSStatTypeEnum.WeaponMaxRange.Value(), PSStatTypeEnum.Offense.Value()},
                   {BSStatTypeEnum.WeaponReloadTime.Value(), PSStatTypeEnum.Offense.Value()},
                   {BSStatTypeEnum.WeaponCurrentMagazineSize.Value(), PSStatTypeEnum.Offense.Value()},
                   {BSStatTypeEnum.WeaponCanMoveWhileShoot.Value(), PSStatTypeEnum.Offense.Value()},
                   {BSStatTypeEnum.AttackingLayerDamagePercent.Value(), PSStatTypeEnum.Offense.Value()},
                   {BSStatTypeEnum.WeaponArmorPenetration.Value(), PSStatTypeEnum.Offense.Value()},
                   {BSStatTypeEnum.Armor.Value(), PSStatTypeEnum.Defense.Value()},
                   {BSStatTypeEnum.Hp.Value(), PSStatTypeEnum.Defense.Value()},
                   {BSStatTypeEnum.SkillArmor.Value(), PSStatTypeEnum.Defense.Value()},
                   {BSStatTypeEnum.DamageReduction.Value(), PSStatTypeEnum.Defense.Value()},
                   {BSStatTypeEnum.ImmuneToBlind.Value(), PSStatTypeEnum.Defense.Value()},
                   {BSStatTypeEnum.ImmuneToRoot.Value(), PSStatTypeEnum.Defense.Value()},
                   {BSStatTypeEnum.ImmuneToSilence.Value(), PSStatTypeEnum.Defense.Value()},
                   {BSStatTypeEnum.ImmuneToStun.Value(), PSStatTypeEnum.Defense.Value()},
                   {BSStatTypeEnum.ImmuneToHemorrhage.Value(), PSStatTypeEnum.Defense.Value()},
                   {BSStatTypeEnum.ImmuneToBurn.Value(), PSStatTypeEnum.Defense.Value()},
                   {BSStatTypeEnum.ImmuneToInvincible.Value(), PSStatTypeEnum.Defense.Value()},
                   {BSStatTypeEnum.ImmuneToHack.Value(), PSStatTypeEnum.Defense.Value()},
                   {BSStatTypeEnum.ImmuneToTaunt.Value(), PSStatTypeEnum.Defense.Value()},
                   {BSStatTypeEnum.ImmuneToStealth.Value(), PSStatTypeEnum.Defense.Value()},
                   {BSStatTypeEnum.AOEDamageReduction.Value(), PSStatTypeEnum.Defense.Value()},
                   {BSStatTypeEnum.ImmuneToFear.Value(), PSStatTypeEnum.Defense.Value()},
                   {BSStatTypeEnum.ImmuneToNegativeEffects.Value(), PSStatTypeEnum.Defense.Value()},
                   {BSStatTypeEnum.SkillDmg.Value(), PSStatTypeEnum.Special.Value()},
                   {BSStatTypeEnum.CritChance.Value(), PSStatTypeEnum.Special.Value()},
                   {BSStatTypeEnum.Cooldown.Value(), PSStatTypeEnum.Special.Value()},
                   {BSStatTypeEnum.Tenacity.Value(), PSStatTypeEnum.Special.Value()},
                   {BSStatTypeEnum.Potency.Value(), PSStatTypeEnum.Special.Value()},
                   {BSStatTypeEnum.Speed.Value(), PSStatTypeEnum.Special.Value()},
                   {BSStatTypeEnum.CoverResistance.Value(), PSStatTypeEnum.Special.Value()},
                   {BSStatTypeEnum.HealReceived.Value(), PSStatTypeEnum.Special.Value()},
                   {BSStatTypeEnum.ThreatAsTarget.Value(), PSStatTypeEnum.Special.Value()},
               };


        // BSStat to its actual behavior such as whether the value is a percent or whole number, and how many decimals places it usually takes
        public static readonly Dictionary<int, int> STAT_ID_TO_DECIMAL = new Dictionary<int, int>(){
                   // Whole number with 0 decimal places
                   {PSStatTypeEnum.Offense.Value(), 0},
                   {BSStatTypeEnum.Dmg.Value(), 0},
                   // Percentage with 2 decimal places
                   {BSStatTypeEnum.CritBonus.Value(), 2},
                   // Whole number with 0 decimal places
                   {PSStatTypeEnum.Defense.Value(), 0},
                   {BSStatTypeEnum.Armor.Value(), 0},
                   {BSStatTypeEnum.Hp.Value(), 0},
                   {BSStatTypeEnum.SkillArmor.Value(), 0},
                   // Whole number with 0 decimal places
                   {PSStatTypeEnum.Special.Value(), 0},
                   {BSStatTypeEnum.SkillDmg.Value(), 0},
                   // Percentage with 2 decimal places
                   {BSStatTypeEnum.CritChance.Value(), 2},
                   // Percentage with 1 decimal place
                   {BSStatTypeEnum.Cooldown.Value(), 1},
                   {BSStatTypeEnum.Tenacity.Value(), 0},
                   {BSStatTypeEnum.Potency.Value(), 0},
               };

        #region Easy read-write access to stats
        /// <summary>
        /// Backing store for every stat property: 72 floats, all zero after construction. Each enum
        /// value plus its offset (up to +3 for a parent stat) must stay below 72, or that property
        /// throws IndexOutOfRangeException when first used. Parent and battle ids share this single
        /// array, which is also why STAT_ID_TO_DECIMAL can key both kinds together; that only works
        /// while no parent id equals a battle id.
        /// </summary>
        private float[] _stats = new float[72];

        /// <summary>
        /// Returns the live array, not a copy, so writes through stats[i] change this instance. Ids
        /// produced by the dictionaries above can be used directly as indices into it.
        /// </summary>
        public float[] stats { get { return _stats; } }

        //Parent Stats
        public float psOffense { get { return _stats[(int)PSStatTypeEnum.Offense]; } set { _stats[(int)PSStatTypeEnum.Offense] = value; } }

        // Context : When we get stat from a battler
        public float psOffenseBase { get { return _stats[(int)PSStatTypeEnum.Offense + 1]; } set { _stats[(int)PSStatTypeEnum.Offense + 1] = value; } }

        // Context : When we get stat from a generic source
        public float psOffenseLvlInc { get { return _stats[(int)PSStatTypeEnum.Offense + 2]; } set { _stats[(int)PSStatTypeEnum.Offense + 2] = value; } }

        // Context : When we get stat from a generic source
        public float psOffenseGradeModInc { get { return _stats[(int)PSStatTypeEnum.Offense + 3]; } set { _stats[(int)PSStatTypeEnum.Offense + 3] = value; } }

        /// <summary>
        /// The value slot is stored, not derived, in this class. Setting bsDmgBase or bsDmgMod
        /// leaves bsDmg unchanged until some caller writes it.
        /// </summary>
        public float bsDmg { get { return _stats[(int)BSStatTypeEnum.Dmg]; } set { _stats[(int)BSStatTypeEnum.Dmg] = value; } }
        public float bsDmgBase { get { return _stats[(int)BSStatTypeEnum.Dmg + 1]; } set { _stats[(int)BSStatTypeEnum.Dmg + 1] = value; } }
        public float bsDmgMod { get { return _stats[(int)BSStatTypeEnum.Dmg + 2]; } set { _stats[(int)BSStatTypeEnum.Dmg + 2] = value; } }

        // Crit Bonus
        public float bsCritBonus { get { return _stats[(int)BSStatTypeEnum.CritBonus]; } set { _stats[(int)BSStatTypeEnum.CritBonus] = value; } }
        /// <summary>
        /// CritBonus is one of the three percentage stats, with CritChance and Cooldown, that
        /// appear in PERCENTAGE_STAT_IDS. They are also the only ones given nonzero decimals in
        /// STAT_ID_TO_DECIMAL: two for CritBonus.
        /// </summary>
        public float bsCritBonusBase { get { return _stats[(int)BSStatTypeEnum.CritBonus + 1]; } set { _stats[(int)BSStatTypeEnum.CritBonus + 1] = value; } }
        public float bsCritBonusMod { get { return _stats[(int)BSStatTypeEnum.CritBonus + 2]; } set { _stats[(int)BSStatTypeEnum.CritBonus + 2] = value; } }

        // Stats with no derived stats
        public float damageToMovingTarget { get { return _stats[(int)BSStatTypeEnum.DamageToMovingTarget]; } set { _stats[(int)BSStatTypeEnum.DamageToMovingTarget] = value; } }

        /// <summary>
        /// Single-slot stat with no base or mod entries. Of the static maps, only
        /// STAT_ID_TO_PARENT_STAT_ID lists it, under Offense.
        /// </summary>
        public float damageToCrowdControlledTarget { get { return _stats[(int)BSStatTypeEnum.DamageToCrowdControlledTarget]; } set { _stats[(int)BSStatTypeEnum.DamageToCrowdControlledTarget] = value; } }

        // Write the mag size specific to weapon
        public float weaponMagazineSize { get { return _stats[(int)BSStatTypeEnum.WeaponMagazineSize]; } set { _stats[(int)BSStatTypeEnum.WeaponMagazineSize] = value; } }

        // Write the shots per seconds specific to weapon
        public float weaponShootPerSeconds { get { return _stats[(int)BSStatTypeEnum.WeaponShootPerSeconds]; } set { _stats[(int)BSStatTypeEnum.WeaponShootPerSeconds] = value; } }

        // Write the range damage curve specific to weapon
        public float weaponRangeCurveModifier { get { return _stats[(int)BSStatTypeEnum.WeaponRangeCurveModifier]; } set { _stats[(int)BSStatTypeEnum.WeaponRangeCurveModifier] = value; } }


        /// <summary>
        /// The weapon properties through weaponArmorPenetration are all single slots mapped to
        /// Offense. A caller grouping stats by parent will list them alongside Dmg and CritBonus.
        /// </summary>
        public float weaponMaxRange { get { return _stats[(int)BSStatTypeEnum.WeaponMaxRange]; } set { _stats[(int)BSStatTypeEnum.WeaponMaxRange] = value; } }
        public float weaponReloadTime { get { return _stats[(int)BSStatTypeEnum.WeaponReloadTime]; } set { _stats[(int)BSStatTypeEnum.WeaponReloadTime] = value; } }
        public float weaponCurrentMagazineSize { get { return _stats[(int)BSStatTypeEnum.WeaponCurrentMagazineSize]; } set { _stats[(int)BSStatTypeEnum.WeaponCurrentMagazineSize] = value; } }
        /// <summary>
        /// Kept in the float array like the rest, so the copy constructor and Copy carry it along
        /// with the numeric stats.
        /// </summary>
        public float weaponCanMoveWhileShoot { get { return _stats[(int)BSStatTypeEnum.WeaponCanMoveWhileShoot]; } set { _stats[(int)BSStatTypeEnum.WeaponCanMoveWhileShoot] = value; } }

        /// <summary>
        /// Single Offense slot inside the float array. It is separate from attackingLayerMask,
        /// which lives in the masks array.
        /// </summary>
        public float attackingLayerDamagePercent { get { return _stats[(int)BSStatTypeEnum.AttackingLayerDamagePercent]; } set { _stats[(int)BSStatTypeEnum.AttackingLayerDamagePercent] = value; } }

        public float weaponArmorPenetration { get { return _stats[(int)BSStatTypeEnum.WeaponArmorPenetration]; } set { _stats[(int)BSStatTypeEnum.WeaponArmorPenetration] = value; } }



        // Parent Stats
        public float psDefense { get { return _stats[(int)PSStatTypeEnum.Defense]; } set { _stats[(int)PSStatTypeEnum.Defense] = value; } }

        // Context : When we get stat from a battler
        public float psDefenseBase { get { return _stats[(int)PSStatTypeEnum.Defense + 1]; } set { _stats[(int)PSStatTypeEnum.Defense + 1] = value; } }

        // Context : When we get stat from a generic source
        public float psDefenseLvlInc { get { return _stats[(int)PSStatTypeEnum.Defense + 2]; } set { _stats[(int)PSStatTypeEnum.Defense + 2] = value; } }

        // Context : When we get stat from a generic source
        public float psDefenseGradeModInc { get { return _stats[(int)PSStatTypeEnum.Defense + 3]; } set { _stats[(int)PSStatTypeEnum.Defense + 3] = value; } }

        /// <summary>
        /// Armor, Hp and SkillArmor each use the three-slot layout (value, base at +1, mod at +2).
        /// BATTLE_STAT_ID_TO_PARENT_STAT_ID maps all three to Defense.
        /// </summary>
        public float bsArmor { get { return _stats[(int)BSStatTypeEnum.Armor]; } set { _stats[(int)BSStatTypeEnum.Armor] = value; } }
        public float bsArmorBase { get { return _stats[(int)BSStatTypeEnum.Armor + 1]; } set { _stats[(int)BSStatTypeEnum.Armor + 1] = value; } }
        public float bsArmorMod { get { return _stats[(int)BSStatTypeEnum.Armor + 2]; } set { _stats[(int)BSStatTypeEnum.Armor + 2] = value; } }

        public float bsHp { get { return _stats[(int)BSStatTypeEnum.Hp]; } set { _stats[(int)BSStatTypeEnum.Hp] = value; } }
        public float bsHpBase { get { return _stats[(int)BSStatTypeEnum.Hp + 1]; } set { _stats[(int)BSStatTypeEnum.Hp + 1] = value; } }
        public float bsHpMod { get { return _stats[(int)BSStatTypeEnum.Hp + 2]; } set { _stats[(int)BSStatTypeEnum.Hp + 2] = value; } }

        public float bsSkillArmor { get { return _stats[(int)BSStatTypeEnum.SkillArmor]; } set { _stats[(int)BSStatTypeEnum.SkillArmor] = value; } }
        public float bsSkillArmorBase { get { return _stats[(int)BSStatTypeEnum.SkillArmor + 1]; } set { _stats[(int)BSStatTypeEnum.SkillArmor + 1] = value; } }
        public float bsSkillArmorMod { get { return _stats[(int)BSStatTypeEnum.SkillArmor + 2]; } set { _stats[(int)BSStatTypeEnum.SkillArmor + 2] = value; } }


        /// <summary>
        /// From damageReduction through immuneToNegativeEffects, each property is a single slot
        /// mapped to Defense in STAT_ID_TO_PARENT_STAT_ID, with no base or mod.
        /// </summary>
        public float damageReduction { get { return _stats[(int)BSStatTypeEnum.DamageReduction]; } set { _stats[(int)BSStatTypeEnum.DamageReduction] = value; } }
        // Crowd Control immunity
        public float immuneToBlind { get { return _stats[(int)BSStatTypeEnum.ImmuneToBlind]; } set { _stats[(int)BSStatTypeEnum.ImmuneToBlind] = value; } }
        public float immuneToRoot { get { return _stats[(int)BSStatTypeEnum.ImmuneToRoot]; } set { _stats[(int)BSStatTypeEnum.ImmuneToRoot] = value; } }
        public float immuneToSilence { get { return _stats[(int)BSStatTypeEnum.ImmuneToSilence]; } set { _stats[(int)BSStatTypeEnum.ImmuneToSilence] = value; } }
        public float immuneToStun { get { return _stats[(int)BSStatTypeEnum.ImmuneToStun]; } set { _stats[(int)BSStatTypeEnum.ImmuneToStun] = value; } }
        public float immuneToHemorrhage { get { return _stats[(int)BSStatTypeEnum.ImmuneToHemorrhage]; } set { _stats[(int)BSStatTypeEnum.ImmuneToHemorrhage] = value; } }
        public float immuneToBurn { get { return _stats[(int)BSStatTypeEnum.ImmuneToBurn]; } set { _stats[(int)BSStatTypeEnum.ImmuneToBurn] = value; } }
        public float immuneToInvincible { get { return _stats[(int)BSStatTypeEnum.ImmuneToInvincible]; } set { _stats[(int)BSStatTypeEnum.ImmuneToInvincible] = value; } }
        public float immuneToHack { get { return _stats[(int)BSStatTypeEnum.ImmuneToHack]; } set { _stats[(int)BSStatTypeEnum.ImmuneToHack] = value; } }
        public float immuneToTaunt { get { return _stats[(int)BSStatTypeEnum.ImmuneToTaunt]; } set { _stats[(int)BSStatTypeEnum.ImmuneToTaunt] = value; } }
        public float immuneToStealth { get { return _stats[(int)BSStatTypeEnum.ImmuneToStealth]; } set { _stats[(int)BSStatTypeEnum.ImmuneToStealth] = value; } }
        /// <summary>
        /// Sits among the immunities but follows the same single-slot Defense layout.
        /// </summary>
        public float aoeDamageReduction { get { return _stats[(int)BSStatTypeEnum.AOEDamageReduction]; } set { _stats[(int)BSStatTypeEnum.AOEDamageReduction] = value; } }
        public float immuneToFear { get { return _stats[(int)BSStatTypeEnum.ImmuneToFear]; } set { _stats[(int)BSStatTypeEnum.ImmuneToFear] = value; } }

        public float immuneToNegativeEffects { get { return _stats[(int)BSStatTypeEnum.ImmuneToNegativeEffects]; } set { _stats[(int)BSStatTypeEnum.ImmuneToNegativeEffects] = value; } }

        // Parent Stats
        public float psSpecial { get { return _stats[(int)PSStatTypeEnum.Special]; } set { _stats[(int)PSStatTypeEnum.Special] = value; } }
        // Context : When we get stat from a battler
        public float psSpecialBase { get { return _stats[(int)PSStatTypeEnum.Special + 1]; } set { _stats[(int)PSStatTypeEnum.Special + 1] = value; } }
        // Context : When we get stat from a generic source
        public float psSpecialLvlInc { get { return _stats[(int)PSStatTypeEnum.Special + 2]; } set { _stats[(int)PSStatTypeEnum.Special + 2] = value; } }
        // Context : When we get stat from a generic source
        public float psSpecialGradeModInc { get { return _stats[(int)PSStatTypeEnum.Special + 3]; } set { _stats[(int)PSStatTypeEnum.Special + 3] = value; } }

        /// <summary>
        /// SkillDmg, CritChance, Cooldown, Tenacity and Potency each use the three-slot layout and
        /// map to Special. SkillDmg, Tenacity and Potency get zero decimals, and CritChance gets
        /// two.
        /// </summary>
        public float bsSkillDmg { get { return _stats[(int)BSStatTypeEnum.SkillDmg]; } set { _stats[(int)BSStatTypeEnum.SkillDmg] = value; } }
        public float bsSkillDmgBase { get { return _stats[(int)BSStatTypeEnum.SkillDmg + 1]; } set { _stats[(int)BSStatTypeEnum.SkillDmg + 1] = value; } }
        public float bsSkillDmgMod { get { return _stats[(int)BSStatTypeEnum.SkillDmg + 2]; } set { _stats[(int)BSStatTypeEnum.SkillDmg + 2] = value; } }

        public float bsCritChance { get { return _stats[(int)BSStatTypeEnum.CritChance]; } set { _stats[(int)BSStatTypeEnum.CritChance] = value; } }
        public float bsCritChanceBase { get { return _stats[(int)BSStatTypeEnum.CritChance + 1]; } set { _stats[(int)BSStatTypeEnum.CritChance + 1] = value; } }
        public float bsCritChanceMod { get { return _stats[(int)BSStatTypeEnum.CritChance + 2]; } set { _stats[(int)BSStatTypeEnum.CritChance + 2] = value; } }

        /// <summary>
        /// Cooldown is a percentage stat shown with one decimal, the only stat in
        /// STAT_ID_TO_DECIMAL set to 1.
        /// </summary>
        public float bsCooldown { get { return _stats[(int)BSStatTypeEnum.Cooldown]; } set { _stats[(int)BSStatTypeEnum.Cooldown] = value; } }
        public float bsCooldownBase { get { return _stats[(int)BSStatTypeEnum.Cooldown + 1]; } set { _stats[(int)BSStatTypeEnum.Cooldown + 1] = value; } }
        public float bsCooldownMod { get { return _stats[(int)BSStatTypeEnum.Cooldown + 2]; } set { _stats[(int)BSStatTypeEnum.Cooldown + 2] = value; } }

        public float bsTenacity { get { return _stats[(int)BSStatTypeEnum.Tenacity]; } set { _stats[(int)BSStatTypeEnum.Tenacity] = value; } }
        public float bsTenacityBase { get { return _stats[(int)BSStatTypeEnum.Tenacity + 1]; } set { _stats[(int)BSStatTypeEnum.Tenacity + 1] = value; } }
        public float bsTenacityMod { get { return _stats[(int)BSStatTypeEnum.Tenacity + 2]; } set { _stats[(int)BSStatTypeEnum.Tenacity + 2] = value; } }

        public float bsPotency { get { return _stats[(int)BSStatTypeEnum.Potency]; } set { _stats[(int)BSStatTypeEnum.Potency] = value; } }
        public float bsPotencyBase { get { return _stats[(int)BSStatTypeEnum.Potency + 1]; } set { _stats[(int)BSStatTypeEnum.Potency + 1] = value; } }
        public float bsPotencyMod { get { return _stats[(int)BSStatTypeEnum.Potency + 2]; } set { _stats[(int)BSStatTypeEnum.Potency + 2] = value; } }

        /// <summary>
        /// speed, coverResistance, healReceived and threatAsTarget are single Special slots listed
        /// only in STAT_ID_TO_PARENT_STAT_ID.
        /// </summary>
        public float speed { get { return _stats[(int)BSStatTypeEnum.Speed]; } set { _stats[(int)BSStatTypeEnum.Speed] = value; } }
        public float coverResistance { get { return _stats[(int)BSStatTypeEnum.CoverResistance]; } set { _stats[(int)BSStatTypeEnum.CoverResistance] = value; } }
        public float healReceived { get { return _stats[(int)BSStatTypeEnum.HealReceived]; } set { _stats[(int)BSStatTypeEnum.HealReceived] = value; } }
        public float threatAsTarget { get { return _stats[(int)BSStatTypeEnum.ThreatAsTarget]; } set { _stats[(int)BSStatTypeEnum.ThreatAsTarget] = value; } }
        #endregion

        #region Helper methods
        /// <summary>
        /// None of the static id lists or maps includes the Threat slot, so loops driven by them
        /// pass over it.
        /// </summary>
        public float threat { get { return _stats[(int)BSStatTypeEnum.Threat]; } set { _stats[(int)BSStatTypeEnum.Threat] = value; } }
        #endregion

        // Misc
        public ulong[] masks { get { return _masks; } }
        /// <summary>
        /// Single-element array, so StatMaskSizeEnum.AttackingLayerMask must equal 0 for
        /// attackingLayerMask to work. Another mask would need this length raised.
        /// </summary>
        private ulong[] _masks = new ulong[1];

        /// <summary>
        /// Like stats and masks, this returns the live array, so callers edit ranks in place.
        /// </summary>
        public float[] psRanks { get { return _psRanks; } }
        /// <summary>
        /// Eleven entries, all zero at construction. No property in this class indexes into it.
        /// </summary>
        private float[] _psRanks = new float[11];

        /// <summary>
        /// Kept as a ulong so all 64 bits survive. A float slot in stats holds integers exactly
        /// only up to 2^24.
        /// </summary>
        public ulong attackingLayerMask { get { return _masks[(int)StatMaskSizeEnum.AttackingLayerMask]; } set { _masks[(int)StatMaskSizeEnum.AttackingLayerMask] = value; } }

        /// <summary>
        /// Leaves all three arrays zero-filled.
        /// </summary>
        public Stat()
        { }

        /// <summary>
        /// Copies array contents into this instance's own arrays, so later writes to source do not
        /// reach the new Stat. The loops use this instance's lengths, which equal source's because
        /// both come from the same field initializers. A null source throws NullReferenceException.
        /// </summary>
        public Stat(Stat source)
        {
            // Three separate loops because the arrays differ in length: 72, 1 and 11.
            for (int i = 0; i < _stats.Length; i++)
            {
                _stats[i] = source.stats[i];
            }

            for (int i = 0; i < _masks.Length; i++)
            {
                _masks[i] = source.masks[i];
            }

            for (int i = 0; i < _psRanks.Length; i++)
            {
                _psRanks[i] = source.psRanks[i];
            }
        }

        /// <summary>
        /// Overwrites every slot, mask and rank of an existing destination without allocating new
        /// arrays. The loops use source lengths, which equal destination's for the same reason as
        /// in the copy constructor. Passing one object as both arguments just assigns each element
        /// to itself; a null argument throws NullReferenceException.
        /// </summary>
        public static void Copy(Stat source, Stat destination)
        {
            for (int i = 0; i < source.stats.Length; i++)
            {
                destination.stats[i] = source.stats[i];
            }

            for (int i = 0; i < source.masks.Length; i++)
            {
                destination.masks[i] = source.masks[i];
            }

            for (int i = 0; i < source.psRanks.Length; i++)
            {
                destination.psRanks[i] = source.psRanks[i];
            }
        }
    }
}
