/*
 * Holds two sets of names for overview data: capitalised section and field keys, including the
 * CRC-suffixed ones, and camel-case names such as overviewId.
 */
namespace CyneTor.Helper
{
    public static class SoldierOverviewConfigHelper
    {
        public static readonly string OVERVIEW_DEFINE = "Overview_Define";
        public static readonly string OVERVIEW_CALC = "Overview_Calc";
        public static readonly string OVERVIEW_KEY = "Overview_ID";

        public static readonly string OVERVIEW_KEY_CRC = "Overview_ID_CRC";
        public static readonly string OVERVIEW_NAME = "Overview_Name";
        public static readonly string OVERVIEW_PARENT_STAT = "Parent_Stat";
        public static readonly string OVERVIEW_SOLDIER_ID_CRC = "Soldier_Key_CRC";

        /// <summary>
        /// NAME has the same value as the loadout helper's NAME, so the two compare equal as
        /// strings.
        /// </summary>
        public static readonly string ID = "overviewId";
        public static readonly string NAME = "name";
        public static readonly string STAT_ID = "parentStatId";
    }
}
