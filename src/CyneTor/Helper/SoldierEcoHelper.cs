/*
 * Holds the sheet and column names for soldier level, rank and training cost data, including
 * format templates that take a number.
 */
namespace CyneTor.Helper
{
    public static class SoldierEcoHelper 
    {
        public static readonly string SOLDIER_LEVEL_ROOT = "Soldier_Level_Define";
        public static readonly string SOLDIER_TIERS_ROOT = "Soldier_Rank_Define";
        public static readonly string TRAINING_CALC_ROOT = "Training_Calc";
        public static readonly string SOLDIER_LEVEL = "Level";
        public static readonly string SOLDIER_XP = "XP_For_Inc";
        public static readonly string SOLDIER_TIER_ID = "Tier_ID";
        /// <summary>
        /// Built from SOLDIER_TIER_ID, so it must stay below that field.
        /// </summary>
        public static readonly string SOLDIER_TIER_ID_CRC = ConfigHelper.GetCorrectColumnName(SOLDIER_TIER_ID);
        /// <summary>
        /// Format templates: string.Format(SOLDIER_RANK_TOKEN, 3) yields "R3_Shards", and
        /// SOLDIER_RANK_COST yields "R3_SC".
        /// </summary>
        public static readonly string SOLDIER_RANK_TOKEN = "R{0}_Shards";
        public static readonly string SOLDIER_RANK_COST = "R{0}_SC";
        public static readonly string XP_VALUE = "XP_Value";

        /// <summary>
        /// Format template that takes one number, for example "XP_VIP_1_Value". XP_VIP_COUNT holds
        /// 2.
        /// </summary>
        public static readonly string XP_VIP_VALUE = "XP_VIP_{0}_Value";
        public static readonly int XP_VIP_COUNT = 2;
        public static readonly string SC_COST = "SC_Cost";
    }
}
