/*
 * Names the trait and leader passive sections and the fields read from them, covering triggers,
 * targets, bonus stats and display text.
 */
namespace CyneTor.Helper
{
    public static class TraitConfigHelper
    {
        public static readonly string TRAIT_CALC_ROOT = "Soldier_Trait_Calc";
        public static readonly string TRAIT_DEFINE_ROOT = "Soldier_Trait_Define";
        public static readonly string LEADER_CALC_ROOT = "Leader_Passive_Calc";
        public static readonly string LEADER_DEFINE_ROOT = "Leader_Passive_Define";
        /// <summary>
        /// CRC-suffixed and plain names are separate keys: BUFF_STAT_ID_CRC is Bonus_Stat_CRC,
        /// while BUFF_STAT_ID is Bonus_Stat.
        /// </summary>
        public static readonly string TRIGGER_TYPE_ID_CRC = "Trigger_ID_CRC";
        public static readonly string TRIGGER_LAYER_ID_CRC = "Trigger_Target_CRC";
        public static readonly string BUFF_STAT_ID_CRC = "Bonus_Stat_CRC";
        public static readonly string BUFF_STAT_PERCENT = "Bonus_Value";
        public static readonly string NAME = "Name";
        public static readonly string DESCRIPTION = "Description";
        public static readonly string ICON = "Icon";
        public static readonly string TARGET_TYPE_ID_CRC = "Bonus_Eligible_CRC";
        public static readonly string CALCS = "calcs";
        public static readonly string BUFF_STAT_ID = "Bonus_Stat";
    }
}
