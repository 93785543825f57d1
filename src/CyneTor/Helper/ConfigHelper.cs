/*
 * Builds the data and config locations from a few shared pieces and converts names between data
 * formats. Most items come as a pair built from the same parts. One is a path relative to
 * Assets/Resources/ without extension, the form Resources.Load accepts; the other is the full
 * .json asset path, so both follow when a folder changes. The helpers add the _CRC column suffix,
 * turn upper snake case into the capitalised key form, and pull the digits out of a key.
 */
namespace CyneTor.Helper
{
    using System.Text.RegularExpressions;
    using UnityEngine;

    public static class ConfigHelper
    {
        /// <summary>
        /// Static readonly rather than const because Application.persistentDataPath is only known
        /// at run time. DEBUG_PATH is declared after it, so its initializer sees the value already
        /// set.
        /// </summary>
        public static readonly string PERSISTANT_DATA   = Application.persistentDataPath + "/";
        public static readonly string DEBUG_PATH        = PERSISTANT_DATA + "Debug/";

        /// <summary>
        /// The constants are joined at compile time, so each asset path is its resources path with
        /// "Assets/Resources/" in front and ".json" after. For example:
        /// "Assets/Resources/JSON/Config/SoldiersConfig.json".
        /// </summary>
        public const string ASSETS            = "Assets/";
        public const string ASSETS_RESOURCES  = ASSETS + "Resources/";
        public const string JSON_PATH         = "JSON/";
        public const string DATA_PATH         = "JSON/Data/";
        public const string CONFIG_PATH       = "JSON/Config/";
        public const string GENERATOR_PATH    = "JSON/Generator/";
        public const string JSON_EXTENSION    = ".json";
        public const string CSV_EXTENSION     = ".csv";
        public const string CRC_ID_SUFFIX     = "_CRC";

        /// <summary>
        /// Files under JSON/Config use joined capitalised names with no underscores.
        /// </summary>
        public const string SOLDIER_CONFIG_RESOURCES_PATH = CONFIG_PATH + "SoldiersConfig";
        public const string SOLDIER_CONFIG_ASSET_PATH     = ASSETS_RESOURCES + SOLDIER_CONFIG_RESOURCES_PATH + JSON_EXTENSION;
        
        public const string PLAYER_CONFIG_RESOURCES_PATH = CONFIG_PATH + "PlayerConfig";
        public const string PLAYER_CONFIG_ASSET_PATH     = ASSETS_RESOURCES + PLAYER_CONFIG_RESOURCES_PATH + JSON_EXTENSION;

        public const string PLAYER_CONFIG_DATA_RESOURCES_PATH = DATA_PATH + "Player_Config";
        public const string PLAYER_CONFIG_DATA_ASSET_PATH     = ASSETS_RESOURCES + PLAYER_CONFIG_DATA_RESOURCES_PATH + JSON_EXTENSION;

        public const string MODULE_CONFIG_RESOURCES_PATH = CONFIG_PATH + "ModuleConfig";
        public const string MODULE_CONFIG_ASSET_PATH     = ASSETS_RESOURCES + MODULE_CONFIG_RESOURCES_PATH + JSON_EXTENSION;

        public const string ARENA_CONFIG_RESOURCES_PATH = CONFIG_PATH + "ArenaConfig";
        public const string ARENA_CONFIG_ASSET_PATH     = ASSETS_RESOURCES + ARENA_CONFIG_RESOURCES_PATH + JSON_EXTENSION;

        public const string CAMPAIGN_CONFIG_RESOURCES_PATH = DATA_PATH + "PvE_Converter";
        public const string CAMPAIGN_CONFIG_ASSET_PATH     = ASSETS_RESOURCES + CAMPAIGN_CONFIG_RESOURCES_PATH + JSON_EXTENSION;

        public const string ORDERS_CONFIG_RESOURCES_PATH = CONFIG_PATH + "OrdersConfig";
        public const string ORDERS_CONFIG_ASSET_PATH     = ASSETS_RESOURCES + ORDERS_CONFIG_RESOURCES_PATH + JSON_EXTENSION;
           
        /// <summary>
        /// Files under JSON/Data use underscore names such as Item_Info, which is the form
        /// GetGameDataKey produces from "ITEM_INFO".
        /// </summary>
        public const string ITEM_CONFIG_RESOURCES_PATH = DATA_PATH + "Item_Info";
        public const string ITEM_CONFIG_ASSET_PATH     = ASSETS_RESOURCES + ITEM_CONFIG_RESOURCES_PATH + JSON_EXTENSION;

        public const string BATTLE_CONFIG_RESOURCES_PATH = CONFIG_PATH + "BattlesConfig";
        public const string BATTLE_CONFIG_ASSET_PATH     = ASSETS_RESOURCES + BATTLE_CONFIG_RESOURCES_PATH + JSON_EXTENSION;

        public const string SOLDIER_LOADOUT_CONFIG_RESOURCES_PATH = CONFIG_PATH + "SoldierLoadoutsConfig";
        public const string SOLDIER_LOADOUT_CONFIG_ASSET_PATH     = ASSETS_RESOURCES + SOLDIER_LOADOUT_CONFIG_RESOURCES_PATH + JSON_EXTENSION;

        public const string WEAPON_FX_CONFIG_RESOURCES_PATH = CONFIG_PATH + "WeaponFxsConfig";
        public const string WEAPON_FX_CONFIG_ASSET_PATH     = ASSETS_RESOURCES + WEAPON_FX_CONFIG_RESOURCES_PATH + JSON_EXTENSION;

        public const string LOOT_TABLE_CONFIG_RESOURCES_PATH = DATA_PATH + "Loot_Table_Info";
        public const string LOOT_TABLE_CONFIG_ASSET_PATH     = ASSETS_RESOURCES + LOOT_TABLE_CONFIG_RESOURCES_PATH + JSON_EXTENSION;
        
        public const string PLAYER_ECO_INFO_RESOURCES_PATH = DATA_PATH + "Player_Eco_Info";
        public const string PLAYER_ECO_INFO_ASSET_PATH     = ASSETS_RESOURCES + PLAYER_ECO_INFO_RESOURCES_PATH + JSON_EXTENSION;

        public const string SOLDIER_ECO_INFO_RESOURCES_PATH = DATA_PATH + "Soldier_Eco_Info";
        public const string SOLDIER_ECO_INFO_ASSET_PATH     = ASSETS_RESOURCES + SOLDIER_ECO_INFO_RESOURCES_PATH + JSON_EXTENSION;
        
        public const string SOLDIER_INFO_RESOURCES_PATH = DATA_PATH + "Soldier_Info";
        public const string SOLDIER_INFO_ASSET_PATH     = ASSETS_RESOURCES + SOLDIER_INFO_RESOURCES_PATH + JSON_EXTENSION;

        /// <summary>
        /// Lies directly under JSON/ rather than in the Data or Config folders.
        /// </summary>
        public const string DEBUG_CONFIG_RESOURCES_PATH = "JSON/MissionDebug";
        public const string DEBUG_CONFIG_ASSET_PATH     = ASSETS_RESOURCES + DEBUG_CONFIG_RESOURCES_PATH + JSON_EXTENSION;

        public const string STAT_DEFINE_RESOURCES_PATH = DATA_PATH + "Combat_Stat";
        public const string STAT_DEFINE_ASSET_PATH     = ASSETS_RESOURCES + STAT_DEFINE_RESOURCES_PATH + JSON_EXTENSION;

        public const string STORE_DEFINE_RESOURCES_PATH = DATA_PATH + "Store_Info";
        public const string STORE_DEFINE_ASSET_PATH     = ASSETS_RESOURCES + STORE_DEFINE_RESOURCES_PATH + JSON_EXTENSION;

        public const string BUNDLE_DEFINE_RESOURCES_PATH = DATA_PATH + "Bundles_Info";
        public const string BUNDLE_DEFINE_ASSET_PATH     = ASSETS_RESOURCES + BUNDLE_DEFINE_RESOURCES_PATH + JSON_EXTENSION;

        public const string COVER_TEMPLATE_RESOURCES_PATH = CONFIG_PATH + "CoverTemplateConfig";
        public const string COVER_TEMPLATE_ASSET_PATH     = ASSETS_RESOURCES + COVER_TEMPLATE_RESOURCES_PATH + JSON_EXTENSION;

        public const string CONSTANT_CONFIG_RESOURCES_PATH = DATA_PATH + "Common_Constant";
        public const string CONSTANT_CONFIG_ASSET_PATH     = ASSETS_RESOURCES + CONSTANT_CONFIG_RESOURCES_PATH + JSON_EXTENSION;

        public const string TUTORIAL_CONFIG_RESOURCES_PATH = DATA_PATH + "Tutorial_Info";
        public const string TUTORIAL_CONFIG_ASSET_PATH     = ASSETS_RESOURCES + TUTORIAL_CONFIG_RESOURCES_PATH + JSON_EXTENSION;

        /// <summary>
        /// Only the resources path is defined here, with no asset path twin;
        /// OBJECTIVE_INFO_RESOURCES_PATH below is the same.
        /// </summary>
        public const string RENDERSETTINGS_CONFIG_RESOURCES_PATH = CONFIG_PATH + "RenderSettingsConfig";

        public const string ANIMATOR_INFO_RESOURCES_PATH = CONFIG_PATH + "AnimatorConfig";
        public const string ANIMATOR_INFO_ASSET_PATH     = ASSETS_RESOURCES + ANIMATOR_INFO_RESOURCES_PATH + JSON_EXTENSION;

        /// <summary>
        /// Prefab locations under Prefabs/UI, also without extension.
        /// </summary>
        public const string BADGE_NOTIF_PATH = "Prefabs/UI/NotifPrefab";
        public const string INFO_TOOL_TIP_PATH = "Prefabs/UI/InfoToolTipPrefab";

        public const string OBJECTIVE_INFO_RESOURCES_PATH = DATA_PATH + "Achievement_Info";

        public const string DATA_READABLE_KEY = "Readable";
        public const string DATA_PLAYABLE_KEY = "Playable";

        /// <summary>
        /// Appends "_CRC", so "Mission_ID" becomes "Mission_ID_CRC"; CampaignHelper derives its id
        /// and reward columns this way. A null name gives just "_CRC".
        /// </summary>
        public static string GetCorrectColumnName(string name)
        {
            return name + CRC_ID_SUFFIX;
        }

        /// <summary>
        /// Lower-cases, splits on '_', capitalises each word and rejoins with '_', so
        /// "PLAYER_ECO_INFO" gives "Player_Eco_Info". Words of one letter or none are skipped with
        /// the '_' that would follow them, so "A_SOLDIER" gives "Soldier". A kept word still gets
        /// its '_' when a skipped word comes last, so "SOLDIER_A" gives "Soldier_". Capitals inside
        /// a word are lost: "SoldierId" gives "Soldierid".
        /// </summary>
        public static string GetGameDataKey(string snakeCaseName)
        {
            string result = string.Empty;

            string[] words = snakeCaseName.ToLower().Split('_');
            for (int i = 0; i < words.Length; i++)
            {
                if (words[i].Length > 1)
                {
                    result += char.ToUpper(words[i][0]) + words[i].Substring(1);
                    if (i < words.Length - 1)
                    {
                        result += '_';
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Strips every non-digit and parses what remains, so all digit runs are joined:
        /// "Item_12_v3" gives 123. A key with no digits throws FormatException, and too many digits
        /// throw OverflowException.
        /// </summary>
        public static int GetGameDataUniqueID(string key)
        {
            Regex removeNonDigit = new Regex(@"\D");
            key = removeNonDigit.Replace(key, string.Empty);

            return int.Parse(key);
        }
    }
}
