/*
 * Holds the names of the stat calculation sections, a miscellaneous stat section, and the keys for
 * five range curve values and a maximum range.
 */
namespace CyneTor.Helper
{
    public static class SoldierStatHelper
    {
        public static readonly string PARENT_STAT_CALC_ROOT = "Parent_Stat_Calc";
        public static readonly string PARENT_STAT_RANK_CALC_ROOT = "Parent_Stat_Rank_Calc";
        public static readonly string BATTLE_STAT_BASE_CALC_ROOT = "Battle_Stat_Base_Calc";
        public static readonly string BATTLE_STAT_MOD_CALC_ROOT = "Battle_Stat_Mod_Calc";
        public static readonly string BATTLE_STAT_GEAR_CALC_ROOT = "Battle_Stat_Gear_Calc";
        public static readonly string SOLDIER_STAT_MISC_ROOT = "Soldier_Stat_Misc";
        /// <summary>
        /// Five curve keys plus Max_Range make six numbers: a five-value list and a separate
        /// maximum range, which is the shape WeaponConfigHelper.GetAnimationCurve takes.
        /// </summary>
        public static readonly string RANGE_CURVE_A_KEY = "Range_Curve_A";
        public static readonly string RANGE_CURVE_B_KEY = "Range_Curve_B";
        public static readonly string RANGE_CURVE_C_KEY = "Range_Curve_C";
        public static readonly string RANGE_CURVE_D_KEY = "Range_Curve_D";
        public static readonly string RANGE_CURVE_E_KEY = "Range_Curve_E";
        public static readonly string MAX_RANGE_KEY = "Max_Range";
    }
}
