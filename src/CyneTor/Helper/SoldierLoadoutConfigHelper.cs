/*
 * Holds loadout field-name strings and turns a name reference into the number at its start.
 */
using System.Text.RegularExpressions;

namespace CyneTor.Helper
{
    public static class SoldierLoadoutConfigHelper
    {
        public static readonly string ROOT = "loadouts";
        public static readonly string STAT_ROOT = "stats";

        public static readonly string ID = "id";
        public static readonly string NAME = "name";
        public static readonly string SOLDIER_ID = "soldierId";
        public static readonly string RANK = "rank";
        public static readonly string LEVEL = "level";
        public static readonly string MOD_LEVEL = "modLevel";
        public static readonly string WEAPON_ID = "weaponId";

        public static readonly string STAT_ID = "statId";
        public static readonly string STAT_VALUE = "percent";

        public static int ConvertNameReferenceToId(string name)
        {
            if( string.CompareOrdinal(name, string.Empty) == 0 )
            {
                return 0;
            }
            // Only leading digits are read, so "42_rifle" gives 42. A name without leading digits
            // matches an empty string, which int.Parse rejects with a FormatException. A null name
            // passes the empty check and then throws.
            return int.Parse(new Regex("^([0-9]*)").Match(name).Value);
        }
    }
}
