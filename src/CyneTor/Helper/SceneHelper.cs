/*
 * Maps between scene names, SceneNameEnum values and ApplicationStateEnum values. The forward
 * tables are written out by hand, and their reverses are built by ReverseDictionnary while the
 * static fields initialize. Static readonly fields initialize in text order, so the name strings
 * must come before SCENE_ENUM_TO_SCENE_NAME, and each forward table must come before its reverse.
 * A table moved above its source would read null.
 */
using CyneTor.Enum;
using System.Collections.Generic;
using CyneTor.Type.Enum;

namespace CyneTor.Helper
{
    public class SceneHelper
    {
        /// <summary>
        /// These are static readonly rather than const, so their position in the file matters: the
        /// dictionary below copies their values at the moment it is built.
        /// </summary>
        public static readonly string POPUPS_SCENE_NAME = "PopUps";
        public static readonly string HEADER_SCENE_NAME = "Header";
        public static readonly string INGAME_LOADING = "InGameLoadingScreen";
        public static readonly string HUB_CONTEXT = "HubContext";
        public static readonly string HUB_SCENE_NAME = "HUB";
        public static readonly string ASSET_BUNDLES_SCENE_NAME = "AssetBundlesScreen";
        public static readonly string SOLDIER_COLLECTION_SCREEN_SCENE_NAME = "SoldierCollectionScreen";
        public static readonly string SOLDIER_SHEET_SCREEN_SCENE_NAME = "SoldierSheetScreen";
        public static readonly string PICK_TEAM_ORDER_SCREEN_SCENE_NAME = "PickTeamOrderScreen";
        public static readonly string BATTLE_SCENE_NAME = "GameplayStory";
        public static readonly string BATTLE_RECAP_SCENE_NAME = "BattleRecapScreen";
        public static readonly string REWARD_SCENE_NAME = "RewardScreen";
        public static readonly string MISSION_CHOICE_SCENE_NAME = "PVEMissionChoiceScreen";
        public static readonly string FIND_ITEM_SCENE_NAME = "FindItemScreen";
        public static readonly string PLAYER_LEVEL_UP_SCENE_NAME = "PlayerLevelUpScreen";
        public static readonly string STORE_SCENE_NAME = "StoreScreen";
        public static readonly string STORE_CONTENT_SCENE_NAME = "StoreContentScreen";
        public static readonly string EVENT_CHOICE_SCENE_NAME = "EventChoiceScreen";
        public static readonly string EVENT_MISSION_CHOICE_SCENE_NAME = "EventMissionChoiceScreen";
        public static readonly string OBJECTIVE_SCENE_NAME = "ObjectiveScreen";
        public static readonly string TUTORIAL_SCENE_NAME = "Tutorial";
        public static readonly string SETTINGS_SCENE_NAME = "SettingsScreen";
        
        /// <summary>
        /// Template scenes. The same names are grouped in TEMPLATE_SCENE.
        /// </summary>
        public static readonly string TEMPLATE_SANDBOX = "Template_Sandbox";
        public static readonly string TEMPLATE_01 = "Template_01";
        public static readonly string TEMPLATE_02 = "Template_02";
        public static readonly string TEMPLATE_04 = "Template_04";
        public static readonly string TEMPLATE_05 = "Template_05";
        public static readonly string TEMPLATE_06 = "Template_06";
        public static readonly string TEMPLATE_07 = "Template_07";
        public static readonly string TEMPLATE_12C_1 = "Template_12C_1";
        
        /// <summary>
        /// Map scenes. These four form BATTLE_SCENE.
        /// </summary>
        public static readonly string NEW_YORK = "NewYork";
        public static readonly string GUANTANAMO = "Guantanamo";
        public static readonly string WAREHOUSE = "Warehouse";
        public static readonly string CHURCH = "Church";
    
        /// <summary>
        /// Every string value is distinct, so SCENE_NAME_TO_SCENE_ENUM can be inverted without
        /// losing entries. Adding a scene means adding its enum value here so that both directions
        /// resolve it.
        /// </summary>
        public static readonly Dictionary<SceneNameEnum, string> SCENE_ENUM_TO_SCENE_NAME = new Dictionary<SceneNameEnum, string>()
        {
            {SceneNameEnum.POPUPS, POPUPS_SCENE_NAME},
            {SceneNameEnum.HEADER, HEADER_SCENE_NAME},
            {SceneNameEnum.INGAME_LOADING, INGAME_LOADING},
            {SceneNameEnum.ASSET_BUNDLES, ASSET_BUNDLES_SCENE_NAME},

            {SceneNameEnum.HUB, HUB_SCENE_NAME},
            {SceneNameEnum.HUB_CONTEXT, HUB_CONTEXT},
            
            {SceneNameEnum.SOLDIER_COLLECTION_SCREEN, SOLDIER_COLLECTION_SCREEN_SCENE_NAME},
            {SceneNameEnum.SOLDIER_SHEET_SCREEN, SOLDIER_SHEET_SCREEN_SCENE_NAME},
            {SceneNameEnum.PICK_TEAM_ORDER_SCREEN, PICK_TEAM_ORDER_SCREEN_SCENE_NAME},
            {SceneNameEnum.BATTLE, BATTLE_SCENE_NAME},
            {SceneNameEnum.BATTLE_RECAP_SCREEN, BATTLE_RECAP_SCENE_NAME},
            {SceneNameEnum.MISSION_CHOICE_SCREEN, MISSION_CHOICE_SCENE_NAME},
            {SceneNameEnum.FIND_ITEM_SCREEN, FIND_ITEM_SCENE_NAME},
            {SceneNameEnum.REWARD_SCREEN, REWARD_SCENE_NAME},
            {SceneNameEnum.PLAYER_LEVEL_UP_SCREEN, PLAYER_LEVEL_UP_SCENE_NAME},
            {SceneNameEnum.STORE_SCREEN, STORE_SCENE_NAME},
            {SceneNameEnum.STORE_CONTENT_SCREEN, STORE_CONTENT_SCENE_NAME},
            {SceneNameEnum.EVENT_CHOICE_SCREEN, EVENT_CHOICE_SCENE_NAME},
            {SceneNameEnum.EVENT_MISSION_CHOICE_SCREEN, EVENT_MISSION_CHOICE_SCENE_NAME},
            {SceneNameEnum.OBJECTIVE, OBJECTIVE_SCENE_NAME},
            {SceneNameEnum.TUTORIAL, TUTORIAL_SCENE_NAME},
            {SceneNameEnum.SETTINGS, SETTINGS_SCENE_NAME},

            {SceneNameEnum.NEW_YORK, NEW_YORK},
            {SceneNameEnum.GUANTANAMO, GUANTANAMO},
            {SceneNameEnum.CHURCH, CHURCH},
            {SceneNameEnum.WAREHOUSE, WAREHOUSE},
            
            {SceneNameEnum.TEMPLATE_SANDBOX, TEMPLATE_SANDBOX},
            
            {SceneNameEnum.TEMPLATE_01, TEMPLATE_01},
            {SceneNameEnum.TEMPLATE_02, TEMPLATE_02},
            {SceneNameEnum.TEMPLATE_04, TEMPLATE_04},
            {SceneNameEnum.TEMPLATE_05, TEMPLATE_05},
            {SceneNameEnum.TEMPLATE_06, TEMPLATE_06},
            {SceneNameEnum.TEMPLATE_07, TEMPLATE_07},
            {SceneNameEnum.TEMPLATE_12C_1, TEMPLATE_12C_1},
        };
        
        /// <summary>
        /// Must stay below SCENE_ENUM_TO_SCENE_NAME. Swapping them would hand ReverseDictionnary a
        /// null source and throw inside the type initializer.
        /// </summary>
        public static readonly Dictionary<string, SceneNameEnum> SCENE_NAME_TO_SCENE_ENUM = ReverseDictionnary<string, SceneNameEnum>(SCENE_ENUM_TO_SCENE_NAME);
        
        /// <summary>
        /// Contains the four map scenes, not SceneNameEnum.BATTLE, which is the gameplay scene
        /// mapped from ApplicationStateEnum.BATTLE.
        /// </summary>
        public static readonly HashSet<SceneNameEnum> BATTLE_SCENE = new HashSet<SceneNameEnum> 
        {
            SceneNameEnum.NEW_YORK,
            SceneNameEnum.GUANTANAMO,
            SceneNameEnum.WAREHOUSE,
            SceneNameEnum.CHURCH
        };
        
        public static readonly HashSet<SceneNameEnum> TEMPLATE_SCENE = new HashSet<SceneNameEnum> 
        {
            SceneNameEnum.TEMPLATE_SANDBOX, 
            SceneNameEnum.TEMPLATE_01,
            SceneNameEnum.TEMPLATE_02,
            SceneNameEnum.TEMPLATE_04,
            SceneNameEnum.TEMPLATE_05,
            SceneNameEnum.TEMPLATE_06,
            SceneNameEnum.TEMPLATE_07,
            SceneNameEnum.TEMPLATE_12C_1
        };
        
        /// <summary>
        /// Holds exactly the twenty states that are keys of APPLICATION_STATE_TO_SCENE_ENUM, so a
        /// state added to one set needs adding to the other to keep them in step.
        /// </summary>
        public static readonly HashSet<ApplicationStateEnum> STATE_SCENE = new HashSet<ApplicationStateEnum>
        {
            ApplicationStateEnum.FIRST_TIME_LAUNCH,
            ApplicationStateEnum.NETWORK_CONNECTION,
            ApplicationStateEnum.HUB,
            ApplicationStateEnum.SOLDIER_COLLECTION,
            ApplicationStateEnum.SOLDIER_SHEET,
            ApplicationStateEnum.SOLDIER_SHEET_ACTIVATE_POPUP,
            ApplicationStateEnum.PICK_TEAM_ORDER_CAMPAIGN,
            ApplicationStateEnum.PICK_TEAM_ORDER_EVENT,
            ApplicationStateEnum.BATTLE,
            ApplicationStateEnum.PVE_MISSION_CHOICE,
            ApplicationStateEnum.FIND_ITEM,
            ApplicationStateEnum.REWARD_BATTLE_PVE,
            ApplicationStateEnum.REWARD_SIMULATION,
            ApplicationStateEnum.STORE,
            ApplicationStateEnum.STORE_CONTENT,
            ApplicationStateEnum.PLAYER_LEVEL_UP,
            ApplicationStateEnum.EVENT_CHOICE,
            ApplicationStateEnum.EVENT_MISSION_CHOICE,
            ApplicationStateEnum.OBJECTIVE,
            ApplicationStateEnum.SETTINGS
        };
        
        /// <summary>
        /// Several states share a scene. FIRST_TIME_LAUNCH and NETWORK_CONNECTION both go to
        /// ASSET_BUNDLES, the two SOLDIER_SHEET states to SOLDIER_SHEET_SCREEN, the two
        /// PICK_TEAM_ORDER states to PICK_TEAM_ORDER_SCREEN, and the two REWARD states to
        /// REWARD_SCREEN.
        /// </summary>
        public static readonly Dictionary<ApplicationStateEnum, SceneNameEnum> APPLICATION_STATE_TO_SCENE_ENUM = new Dictionary<ApplicationStateEnum, SceneNameEnum>
        {
            { ApplicationStateEnum.FIRST_TIME_LAUNCH, SceneNameEnum.ASSET_BUNDLES },
            { ApplicationStateEnum.NETWORK_CONNECTION, SceneNameEnum.ASSET_BUNDLES },

            { ApplicationStateEnum.HUB, SceneNameEnum.HUB },
            { ApplicationStateEnum.SOLDIER_COLLECTION, SceneNameEnum.SOLDIER_COLLECTION_SCREEN },
            { ApplicationStateEnum.SOLDIER_SHEET, SceneNameEnum.SOLDIER_SHEET_SCREEN },
            { ApplicationStateEnum.SOLDIER_SHEET_ACTIVATE_POPUP, SceneNameEnum.SOLDIER_SHEET_SCREEN },
            { ApplicationStateEnum.PICK_TEAM_ORDER_CAMPAIGN, SceneNameEnum.PICK_TEAM_ORDER_SCREEN },
            { ApplicationStateEnum.PICK_TEAM_ORDER_EVENT, SceneNameEnum.PICK_TEAM_ORDER_SCREEN },
            { ApplicationStateEnum.BATTLE, SceneNameEnum.BATTLE },
            { ApplicationStateEnum.PVE_MISSION_CHOICE, SceneNameEnum.MISSION_CHOICE_SCREEN },
            { ApplicationStateEnum.FIND_ITEM, SceneNameEnum.FIND_ITEM_SCREEN },
            { ApplicationStateEnum.REWARD_BATTLE_PVE, SceneNameEnum.REWARD_SCREEN },
            { ApplicationStateEnum.REWARD_SIMULATION, SceneNameEnum.REWARD_SCREEN },
            { ApplicationStateEnum.PLAYER_LEVEL_UP, SceneNameEnum.PLAYER_LEVEL_UP_SCREEN },
            { ApplicationStateEnum.STORE, SceneNameEnum.STORE_SCREEN },
            { ApplicationStateEnum.STORE_CONTENT, SceneNameEnum.STORE_CONTENT_SCREEN },
            { ApplicationStateEnum.EVENT_CHOICE, SceneNameEnum.EVENT_CHOICE_SCREEN},
            { ApplicationStateEnum.EVENT_MISSION_CHOICE, SceneNameEnum.EVENT_MISSION_CHOICE_SCREEN},
            { ApplicationStateEnum.OBJECTIVE, SceneNameEnum.OBJECTIVE},
            { ApplicationStateEnum.SETTINGS, SceneNameEnum.SETTINGS}
        };
    
        /// <summary>
        /// Lossy reverse. For a shared scene such as ASSET_BUNDLES, only one of its states
        /// survives: whichever the enumeration visits last. Scenes with no state, such as POPUPS,
        /// HEADER, the templates and the maps, are absent, so the indexer throws for them.
        /// </summary>
        public static readonly Dictionary<SceneNameEnum, ApplicationStateEnum> SCENE_ENUM_TO_APPLICATION_STATE = ReverseDictionnary<SceneNameEnum, ApplicationStateEnum>(APPLICATION_STATE_TO_SCENE_ENUM);
        
        /// <summary>
        /// PLAYER_LEVEL_UP_SCREEN appears here and is also reached through the PLAYER_LEVEL_UP
        /// state.
        /// </summary>
        public static readonly SceneNameEnum[] COMMON_SCENES_ENUM =
        {
            SceneNameEnum.INGAME_LOADING,
            SceneNameEnum.POPUPS,
            SceneNameEnum.HEADER,
            SceneNameEnum.TUTORIAL,
            SceneNameEnum.PLAYER_LEVEL_UP_SCREEN
        };
        
        /// <summary>
        /// Swaps keys and values. Using the indexer rather than Add means duplicate values
        /// overwrite silently instead of throwing, and the last one enumerated wins. A null value
        /// would throw ArgumentNullException as a key.
        /// </summary>
        private static Dictionary<U, T> ReverseDictionnary<U,T>(Dictionary<T, U> source)
        {
            Dictionary<U, T> reverseDictionnary = new Dictionary<U, T>();
            
            foreach (var entry in source)
            { 
                reverseDictionnary[entry.Value] = entry.Key;
            }

            return reverseDictionnary;
        }
    }
}
