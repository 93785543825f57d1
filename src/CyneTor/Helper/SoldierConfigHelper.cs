/*
 * Holds the key strings for soldier entries in the soldier configuration data, grouped by topic,
 * plus GetGruntPath, which adjusts a prefab path per arena. These are static readonly strings
 * rather than const, so the values are read at run time from this type.
 */
namespace CyneTor.Helper
{
    public static class SoldierConfigHelper 
    {
        /// <summary>
        /// Root key for the soldier list.
        /// </summary>
        public static readonly string SOLDIER_CONFIG_ROOT = "soldiers";

        public static readonly string ID = "id";
        public static readonly string SOLDIER_KEY = "soldierKey";

        public static readonly string BIO_NAME = "bio_Name";
        public static readonly string FIRST_NAME = "first_Name";
        public static readonly string SECOND_NAME = "second_Name";
        public static readonly string BIO_DESC = "bio";
        public static readonly string NATIONALITY = "nationality";
        public static readonly string NATION_FLAG = "nationalityFlag";
        /// <summary>
        /// These three start with a capital letter, unlike the camelCase keys around them. Keep the
        /// exact casing when comparing or editing.
        /// </summary>
        public static readonly string AGE = "Age";
        public static readonly string WEIGHT = "Weight";
        public static readonly string HEIGHT = "Height";

        public static readonly string PORTRAIT_SMALL = "portraitSmall";
        public static readonly string PORTRAIT_LARGE = "portraitLarge";

        public static readonly string FULL_SPRITE = "fullSprite";

        public static readonly string ABILITIES = "abilities";
        public static readonly string WEAPONS = "weapons";

        public static readonly string STAT = "stat";

        public static readonly string PREFAB_PATH = "prefabPath";
        public static readonly string PREFAB_LOW_PATH = "prefabLowPath";

        public static readonly string NPC = "npc";

        public static readonly string ACTIVE_ABILITY_TAG = "activeAbilityTag";
        public static readonly string PASSIVE_ABILITY_TAG = "passiveAbilityTag";

        public static readonly string ARCHETYPE_PATH = "archetypePath";

        public static readonly string MAX_SPEED = "maxSpeed";
        public static readonly string STRAF_SPEED = "strafSpeed";
        public static readonly string SPRINT_SPEED = "sprintSpeed";
 
        public static readonly string WEAPON_FAMILY = "weaponFamily";
        public static readonly string WEAPON_FAMILY_ID = "weaponFamilyId";
        
        public static readonly string TRAITS = "traits";
        public static readonly string SOLDIER_MODS = "mods";
        public static readonly string SOLDIER_SLOTS = "slots";
        public static readonly string IS_LEADER = "isLeader";
        public static readonly string MORPHOLOGY = "morphology";

        /// <summary>
        /// Each id key pairs with a *_CRC column name in SoldierDataHelper, such as TIER_ID with
        /// TIER_CRC.
        /// </summary>
        public static readonly string ROLE_ID = "roleId";
        public static readonly string EXPERTISE_ID = "expertiseId";
        public static readonly string TIER_ID = "tierId";
        public static readonly string ALIGNMENT_ID = "alignmentId";
        public static readonly string FACTION_ID = "factionId";
        public static readonly string GENDER_ID = "genderId";
        public static readonly string SUB_ROLE_ID = "subRoleId";

        /// <summary>
        /// Only arena 4 is changed, and there every "Grunt" in the path gets a "2" appended.
        /// "Prefabs/Grunt" becomes "Prefabs/Grunt2", but a path already holding "Grunt2" becomes
        /// "Grunt22". A null path throws NullReferenceException for arena 4 and comes back
        /// unchanged for any other arena.
        /// </summary>
        public static string GetGruntPath(int arenaId, string path)
        {
            return (arenaId == 4) ? path.Replace("Grunt", "Grunt2") : path;
        }
    }
}
