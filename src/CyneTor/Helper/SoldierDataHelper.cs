/*
 * Holds the sheet and column names for the soldier description data. Each *_CRC field stores what
 * ConfigHelper.GetCorrectColumnName returns for a raw column name. It is computed once during
 * static initialization, so lookups can use it without converting again.
 */
namespace CyneTor.Helper
{
    public class SoldierDataHelper 
    {
        /// <summary>
        /// Category labels. Their raw *_ID columns appear below in converted form.
        /// </summary>
        public static readonly string ROLE = "Role";
        public static readonly string FACTION = "Faction";
        public static readonly string ALIGNMENT = "Alignment";
        public static readonly string EXPERTISE = "Expertise";
        public static readonly string GENDER = "Gender";
        public static readonly string SUB_ROLE = "SubRole";
        
        public static readonly string SOLDIER_DESCRIPTION_ROOT = "Soldier_Description";
        public static readonly string SOLDIER_DEFINE_ROOT = "Soldier_Define";
        public static readonly string SOLDIER_KEY = "Soldier_Key";
        
        /// <summary>
        /// Depends on SOLDIER_KEY having been initialized first. Moving this line above it would
        /// pass null to GetCorrectColumnName.
        /// </summary>
        public static readonly string SOLDIER_KEY_CRC = ConfigHelper.GetCorrectColumnName(SOLDIER_KEY);

        public static readonly string BIO_NAME = "Bio_Name";
        public static readonly string FIRST_NAME = "First_Name";
        public static readonly string SECOND_NAME = "Second_Name";
        public static readonly string BIO = "Bio";
        public static readonly string NATIONALITY = "Nationality";
        public static readonly string NATION_FLAG = "Icon_Nationality";
        public static readonly string AGE = "Age";
        public static readonly string HEIGHT = "Height";
        public static readonly string WEIGHT = "Weight";

        public static readonly string PORTRAIT_SMALL = "Portrait_Small";
        public static readonly string PORTRAIT_LARGE = "Portrait_Large";

        /// <summary>
        /// Only the converted name is kept for these columns; the raw strings are not exposed.
        /// </summary>
        public static readonly string TIER_CRC = ConfigHelper.GetCorrectColumnName("Tier_ID");
        public static readonly string ALIGNMENT_CRC = ConfigHelper.GetCorrectColumnName("Alignment_ID");
        public static readonly string FACTION_CRC = ConfigHelper.GetCorrectColumnName("Faction_ID");
        public static readonly string ROLE_CRC = ConfigHelper.GetCorrectColumnName("Role_ID");
        public static readonly string EXPERTISE_CRC = ConfigHelper.GetCorrectColumnName("Expertise_ID");
        public static readonly string GENDER_CRC = ConfigHelper.GetCorrectColumnName("Gender_ID");
        public static readonly string WEAPON_CRC = ConfigHelper.GetCorrectColumnName("Weapon_Family_ID");
        public static readonly string SUB_ROLE_CRC = ConfigHelper.GetCorrectColumnName("SubRole_ID");
    }
}
