/*
 * Ranks three base archetypes by a cover priority. A key matches by either the bare archetype name
 * or its path under Archetype/Base. HasNoCover then tests the resulting number.
 */
namespace CyneTor.Helper
{
    public static class ArchetypeHelper
    {
        public static readonly string LONG_RANGE_NAME = "LongRangeArchetype";
        public static readonly string BASIC_NAME      = "BasicArchetype";
        public static readonly string TANK_NAME       = "TankArchetype";

        public static readonly string LONG_RANGE_PATH = "Archetype/Base/LongRangeArchetype";
        public static readonly string BASIC_PATH      = "Archetype/Base/BasicArchetype";
        public static readonly string TANK_PATH       = "Archetype/Base/TankArchetype";

        /// <summary>
        /// Exact, case-sensitive ordinal matches: long range gives 3, basic 2, tank 1. Anything
        /// else gives 0, including null or other casing. For example,
        /// "Archetype/Base/TankArchetype" gives 1.
        /// </summary>
        public static int GetCoverPriority(string archetypeKey)
        {
            if (string.CompareOrdinal(archetypeKey, ArchetypeHelper.LONG_RANGE_NAME) == 0 || string.CompareOrdinal(archetypeKey, ArchetypeHelper.LONG_RANGE_PATH) == 0)
            {
                return 3;
            }

            if (string.CompareOrdinal(archetypeKey, ArchetypeHelper.BASIC_NAME) == 0 || string.CompareOrdinal(archetypeKey, ArchetypeHelper.BASIC_PATH) == 0)
            {
                return 2;
            }

            if (string.CompareOrdinal(archetypeKey, ArchetypeHelper.TANK_NAME) == 0 || string.CompareOrdinal(archetypeKey, ArchetypeHelper.TANK_PATH) == 0)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// True for 0 and any negative value, so an unmatched archetype from GetCoverPriority
        /// counts as having no cover.
        /// </summary>
        public static bool HasNoCover(int priority)
        {
            return priority < 1;
        }
    }
}
