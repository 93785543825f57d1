/*
 * String constants used as localization keys, grouped by blank lines and a few section comments.
 * Every value is exactly its own identifier, apart from the one suffix constant at the end. Since
 * C# forbids two members with the same name, no two keys share a value. Because the fields are
 * const, the compiler copies each value into the code that uses it, so a changed value only
 * reaches assemblies rebuilt against this class. The fields can also serve as case labels in a
 * switch.
 */
namespace CyneTor.Helper
{
  /// <summary>
  /// Static class with only public const string fields, so it has no instances and keys are read as
  /// LocalizationKeysHelper.NAME.
  /// </summary>
  public static class LocalizationKeysHelper
  {
    /// <summary>
    /// Plain keys with no prefix. Several have longer relatives further down, such as MISSION and
    /// DAILY_MISSION, or EVENTS and TITLE_EVENT, and these are separate strings.
    /// </summary>
    public const string SOLDIERS = "SOLDIERS";
    public const string CAMPAIGN = "CAMPAIGN";
    public const string MISSION = "MISSION";
    public const string ACTIVITIES = "ACTIVITIES";
    public const string CYCLIC_SHOP = "CYCLIC_SHOP";
    public const string EVENTS = "EVENTS";
    public const string GUILD = "GUILD";
    public const string PVP = "PVP";
    public const string STORE = "STORE";
    
    /// <summary>
    /// PLAYER_LEVEL_REQUIREMENT is a different string from MIN_LVL_REQUIREMENT,
    /// PLAYER_LEVEL_TOO_LOW and PLAYER_LEVEL further down, and each holds only its own identifier
    /// text.
    /// </summary>
    public const string NORMAL_DIFFICULTY = "NORMAL_DIFFICULTY";
    public const string HARD_DIFFICULTY = "HARD_DIFFICULTY";
    public const string GATCHA = "GATCHA";
    public const string COMING_SOON = "COMING_SOON";
    public const string PLAYER_LEVEL_REQUIREMENT = "PLAYER_LEVEL_REQUIREMENT";
    
    /// <summary>
    /// The TITLE_ and TAG_ prefixes are part of the stored text. For example, TAG_MVP holds
    /// "TAG_MVP" and not "MVP", so callers must pass the whole constant.
    /// </summary>
    public const string TITLE_BATTLE_RECAP = "TITLE_BATTLE_RECAP";
    public const string DAMAGE = "DAMAGE";
    public const string MITIGATION = "MITIGATION";
    public const string PROTECTION = "PROTECTION";
    public const string CONTROL = "CONTROL";
    public const string TAG_MVP = "TAG_MVP";
    public const string TAG_GUEST = "TAG_GUEST";

    /// <summary>
    /// SOLDIER_BIO and the later LABEL_BIOGRAPHY are distinct keys, as are SOLDIER_ABILITIES and
    /// the ACTIVE_ABILITY, PASSIVE_ABILITY and LEADER_ABILITY keys.
    /// </summary>
    public const string SOLDIER_BIO = "SOLDIER_BIO";
    public const string SOLDIER_ABILITIES = "SOLDIER_ABILITIES";
    public const string SOLDIER_STATS = "SOLDIER_STATS";
    public const string ACHIEVEMENTS = "ACHIEVEMENTS";

    /// <summary>
    /// LABEL_GEARS, LABEL_LEVEL and LABEL_MAX differ from SOLDIER_GEAR_SLOT, SOLDIER_LEVEL and
    /// LEVEL_MAX_REACHED below. FILTERS also differs from FILTER_ROLE and its siblings.
    /// </summary>
    public const string TITLE_COLLECTION = "TITLE_COLLECTION";
    public const string SUBTITLE_COLLECTION = "SUBTITLE_COLLECTION";
    public const string LABEL_SORT_BY = "LABEL_SORT_BY";
    public const string POWER = "POWER";
    public const string FILTERS = "FILTERS";
    public const string LABEL_GEARS = "LABEL_GEARS";
    public const string FIND = "FIND";
    public const string ACTIVATE = "ACTIVATE";
    public const string RANK_UP = "RANK_UP";
    public const string TRAIN = "TRAIN";
    public const string LABEL_LEVEL = "LABEL_LEVEL";
    public const string A_Z = "A_Z";
    public const string LOCKED = "LOCKED";
    public const string LABEL_MAX = "LABEL_MAX";
    public const string LEADER = "LEADER";

    /// <summary>
    /// Values match their identifiers character for character, LABEL_RECOMMANDED_POWER included. C#
    /// string equality is exact, so any other spelling or casing would be a different string. CLEAR
    /// and OBJECTIVE_CLEAN are also unrelated values.
    /// </summary>
    public const string TITLE_PVE_MISSION_CHOICE = "TITLE_PVE_MISSION_CHOICE";
    public const string LABEL_CHAPTER_MODE = "LABEL_CHAPTER_MODE";
    public const string CLEAR = "CLEAR";
    public const string FIGHT = "FIGHT";
    public const string OBJECTIVE_CLEAN = "OBJECTIVE_CLEAN";
    public const string OBJECTIVE_SURVIVE = "OBJECTIVE_SURVIVE";
    public const string LABEL_RECOMMANDED_POWER = "LABEL_RECOMMANDED_POWER";
    public const string LABEL_POSSIBLE_REWARD = "LABEL_POSSIBLE_REWARD";
    public const string TAG_BOSS = "TAG_BOSS";
    public const string TAG_ELITE = "TAG_ELITE";
    public const string LABEL_ENEMIES = "LABEL_ENEMIES";

    public const string EQUIP = "EQUIP";
    public const string LEVEL_MAX_REACHED = "LEVEL_MAX_REACHED";

    /// <summary>
    /// NEW_SOLDIER_RANK and NEW_SOLDIER_LEVEL carry a NEW_ prefix that SOLDIER_RANK and
    /// SOLDIER_LEVEL lack, making these four separate keys.
    /// </summary>
    public const string NEW_GEAR_GRADE = "NEW_GEAR_GRADE";
    public const string NEW_SOLDIER_RANK = "NEW_SOLDIER_RANK";
    public const string TOKEN_CONSUMED = "TOKEN_CONSUMED";
    public const string GEAR_PIECE_CONSUMED = "GEAR_PIECE_CONSUMED";
    public const string TRAINING_MATERIALS_CONSUMED = "TRAINING_MATERIALS_CONSUMED";
    public const string NEW_SOLDIER_LEVEL = "NEW_SOLDIER_LEVEL";
    public const string PLAYER_LEVEL_TOO_LOW = "PLAYER_LEVEL_TOO_LOW";
    public const string CONFIRM = "CONFIRM";
    public const string SOLDIER_RANK = "SOLDIER_RANK";
    public const string ALL = "ALL";
    public const string FIND_MORE_TRAINING_MATS = "FIND_MORE_TRAINING_MATS";

    /// <summary>
    /// DEFEAT_UPGRADE_YOUR_SOLDIERS starts with DEFEAT, whereas TITLE_DEFEAT puts DEFEAT after
    /// TITLE_, so the two share no prefix.
    /// </summary>
    public const string NEW_SOLDIER_AVAILABLE = "NEW_SOLDIER_AVAILABLE";
    public const string TITLE_REWARDS = "TITLE_REWARDS";
    public const string TITLE_VICTORY = "TITLE_VICTORY";
    public const string TITLE_DEFEAT = "TITLE_DEFEAT";
    public const string SOLDIER_LIST = "SOLDIER_LIST";
    public const string CONTINUE = "CONTINUE";
    public const string DEFEAT_UPGRADE_YOUR_SOLDIERS = "DEFEAT_UPGRADE_YOUR_SOLDIERS";

    public const string TITLE_PICK_TEAM = "TITLE_PICK_TEAM";
    public const string LABEL_SELECT_ORDERS = "LABEL_SELECT_ORDERS";
    public const string UPGRADE = "UPGRADE";
    public const string BONUS = "BONUS";
    public const string LABEL_SQUAD_POWER = "LABEL_SQUAD_POWER";
    public const string LABEL_ENEMIES_POWER = "LABEL_ENEMIES_POWER";
    /// <summary>
    /// ORDER is singular, while LABEL_SELECT_ORDERS is plural and TITLE_CHANGE_ORDER comes later.
    /// Each is its own string and they are not interchangeable.
    /// </summary>
    public const string ORDER = "ORDER";



    /// <summary>
    /// NO_RESULTS_LABEL puts LABEL at the end instead of using the LABEL_ prefix found elsewhere.
    /// Its exact text is "NO_RESULTS_LABEL".
    /// </summary>
    public const string EMPTY = "EMPTY";
    public const string NO_RESULTS_LABEL = "NO_RESULTS_LABEL";


    public const string TITLE_EVENT = "TITLE_EVENT";
    public const string SUBTITLE_EVENT = "SUBTITLE_EVENT";
    public const string ENTER = "ENTER";

    /// <summary>
    /// DAILY_MISSION and SPECIAL_MISSION end in MISSION but are separate from the MISSION key.
    /// COMPLETION and COMPLETED are likewise two different values.
    /// </summary>
    public const string DAILY_MISSION = "DAILY_MISSION";
    public const string SPECIAL_MISSION = "SPECIAL_MISSION";
    public const string LABEL_STARTS_IN = "LABEL_STARTS_IN";
    public const string COMPLETION = "COMPLETION";
    public const string COMPLETED = "COMPLETED";
    public const string LABEL_STEP = "LABEL_STEP";
    public const string MIN_LVL_REQUIREMENT = "MIN_LVL_REQUIREMENT";
    public const string LABEL_ONLY_UNLOCKED_SOLDIER = "LABEL_ONLY_UNLOCKED_SOLDIER";
    public const string VALID = "VALID";
    public const string DESELECT_ALL = "DESELECT_ALL";
    public const string GATING_SOFT_CONDITION = "GATING_SOFT_CONDITION";
    public const string SOLDIER_LEVEL = "SOLDIER_LEVEL";
    public const string SOLDIER_GEAR_GRADE = "SOLDIER_GEAR_GRADE";

    /// <summary>
    /// Profile fields share the LABEL_ prefix. UNLOCKED_AT_LVL uses LVL, as MIN_LVL_REQUIREMENT
    /// does, while PLAYER_LEVEL spells LEVEL out.
    /// </summary>
    public const string LABEL_NAME = "LABEL_NAME";
    public const string LABEL_NATIONALITY = "LABEL_NATIONALITY";
    public const string LABEL_GENDER = "LABEL_GENDER";
    public const string LABEL_AGE = "LABEL_AGE";
    public const string LABEL_HEIGHT = "LABEL_HEIGHT";
    public const string LABEL_WEIGHT = "LABEL_WEIGHT";
    public const string UNLOCKED_AT_LVL = "UNLOCKED_AT_LVL";
    public const string ACTIVE_ABILITY = "ACTIVE_ABILITY";
    public const string PASSIVE_ABILITY = "PASSIVE_ABILITY";
    public const string LEADER_ABILITY = "LEADER_ABILITY";
    public const string GATING_REQUIRED_SOLDIERS = "GATING_REQUIRED_SOLDIERS";
    public const string GATING_NO_REQUIREMENT = "GATING_NO_REQUIREMENT";
    public const string SOLDIER_GEAR_SLOT = "SOLDIER_GEAR_SLOT";

    /// <summary>
    /// TITLE_SIMULATE, SUBTITLE_SIMULATE and DESCRIPTION_SIMULATE put the role word first, while
    /// SUFFIX_DESCRIPTION places DESCRIPTION last when appended.
    /// </summary>
    public const string TITLE_SIMULATE = "TITLE_SIMULATE";
    public const string SUBTITLE_SIMULATE = "SUBTITLE_SIMULATE";
    public const string DESCRIPTION_SIMULATE = "DESCRIPTION_SIMULATE";
    public const string AUTO_QUANTITIES = "AUTO_QUANTITIES";
    public const string REMAINING_ATTEMPTS = "REMAINING_ATTEMPTS";
    public const string REMAINING_REFRESH_INFO = "REMAINING_REFRESH_INFO";
    public const string ENERGY_REFRESH_TIMER = "ENERGY_REFRESH_TIMER";
    public const string NOT_ENOUGH_ITEM = "NOT_ENOUGH_ITEM";
    public const string NOT_ENOUGH_CURRENCY = "NOT_ENOUGH_CURRENCY";
    public const string BUY_QUANTITY = "BUY_QUANTITY";


    public const string TITLE_GEAR_DETAILS = "TITLE_GEAR_DETAILS";

    public const string TAG_NEW = "TAG_NEW";

    /// <summary>
    /// ENERGY_CAP_INCREASE and SOLDIER_LEVEL_CAP_INCREASED differ in word form, and
    /// ENERGY_CAP_REACHED near the end is a third, separate energy cap key.
    /// </summary>
    public const string NEW_GAME_MODE = "NEW_GAME_MODE";
    public const string NEW_PLAYER_ORDER = "NEW_PLAYER_ORDER";
    public const string PLAYER_ORDER_RANK_UP = "PLAYER_ORDER_RANK_UP";
    public const string ENERGY_CAP_INCREASE = "ENERGY_CAP_INCREASE";
    public const string SOLDIER_LEVEL_CAP_INCREASED = "SOLDIER_LEVEL_CAP_INCREASED";
    public const string PLAYER_LEVEL = "PLAYER_LEVEL";

    /// <summary>
    /// These end in _TITLE. NEW_GAME_MODE and NEW_PLAYER_ORDER above are the shorter, distinct
    /// keys.
    /// </summary>
    public const string NEW_GAME_MODE_TITLE = "NEW_GAME_MODE_TITLE";
    public const string NEW_PLAYER_ORDER_TITLE = "NEW_PLAYER_ORDER_TITLE";

    //Chapter info
    public const string TITLE_CHAPTER_REWARD = "TITLE_CHAPTER_REWARD";

    //Chapter difficulty
    public const string CHAPTER_NUMBER = "CHAPTER_NUMBER";
    public const string GO = "GO";

    //reward popup
    public const string CLAIM = "CLAIM";

    //hub
    public const string AVAILABLE_DAILY = "AVAILABLE_DAILY";
    /// <summary>
    /// AVAILABLE_ACHIEVEMENT is singular and separate from ACHIEVEMENTS near the top.
    /// </summary>
    public const string AVAILABLE_ACHIEVEMENT = "AVAILABLE_ACHIEVEMENT";

    //Guild
    public const string NO_GUILD = "NO_GUILD";

    //Loading screen
    public const string LOADING_SCREEN_MESSAGE = "LOADING_SCREEN_MESSAGE";

    public const string STRONGLY_DISAGREE = "STRONGLY_DISAGREE";
    public const string STRONGLY_AGREE = "STRONGLY_AGREE";

    public const string LABEL_LOADING = "LABEL_LOADING";

    /// <summary>
    /// SFX_SOUND_SETTING_TEXT and MUSIC_SETTING_TEXT end in _TEXT, and LABEL_ON and LABEL_OFF form
    /// a pair.
    /// </summary>
    public const string TITLE_BATTLE_PAUSE = "TITLE_BATTLE_PAUSE";
    public const string SFX_SOUND_SETTING_TEXT = "SFX_SOUND_SETTING_TEXT";
    public const string MUSIC_SETTING_TEXT = "MUSIC_SETTING_TEXT";
    public const string RESUME_BATTLE = "RESUME_BATTLE";
    public const string ABANDON = "ABANDON";
    public const string LABEL_ON = "LABEL_ON";
    public const string LABEL_OFF = "LABEL_OFF";

    //Account management
    public const string TITLE_SETTINGS = "TITLE_SETTINGS";
    /// <summary>
    /// GENERAL_TAB and CONTACT_TAB end in _TAB. CONTACT_TAB and CONTACT_SUPPORT are separate keys.
    /// </summary>
    public const string GENERAL_TAB = "GENERAL_TAB";
    public const string CONTACT_TAB = "CONTACT_TAB";
    public const string PRIVACY_SETTINGS = "PRIVACY_SETTINGS";
    public const string CONTACT_SUPPORT = "CONTACT_SUPPORT";
    public const string LABEL_GUID = "LABEL_GUID";
    public const string LABEL_DNA_ID = "LABEL_DNA_ID";


    /// <summary>
    /// SELECT, ALREADY_SELECTED and the earlier DESELECT_ALL are three distinct strings, and
    /// DESELECT_ALL differs from ALL.
    /// </summary>
    public const string TAP_TO_START = "TAP_TO_START";
    public const string CHARGE_TIME = "CHARGE_TIME";
    public const string ALREADY_SELECTED = "ALREADY_SELECTED";
    public const string SELECT = "SELECT";
    public const string KEEP = "KEEP";
    public const string TITLE_CHANGE_ORDER = "TITLE_CHANGE_ORDER";

    public const string BATTLE_ENDING_SOON = "BATTLE_ENDING_SOON";
    public const string INVENTORY_COUNT = "INVENTORY_COUNT";
    public const string WAVE = "WAVE";


    /// <summary>
    /// FILTER_ROLE, FILTER_FACTION and FILTER_EXPERTISE share the FILTER_ prefix, so none of them
    /// equals FILTERS.
    /// </summary>
    public const string LABEL_BIOGRAPHY = "LABEL_BIOGRAPHY";
    public const string FILTER_ROLE = "FILTER_ROLE";
    public const string FILTER_FACTION = "FILTER_FACTION";
    public const string FILTER_EXPERTISE = "FILTER_EXPERTISE";

    // Survey
    public const string SURVEY_WARNING_TITLE = "SURVEY_WARNING_TITLE";
    /// <summary>
    /// This key and the three around it differ only after the shared SURVEY_WARNING_ prefix.
    /// </summary>
    public const string SURVEY_WARNING_DESCRIPTION = "SURVEY_WARNING_DESCRIPTION";
    public const string SURVEY_WARNING_OK = "SURVEY_WARNING_OK";
    public const string SURVEY_WARNING_LATER = "SURVEY_WARNING_LATER";

    // Energy Timer
    public const string ENERGY_TIMER_FULL = "ENERGY_TIMER_FULL";
    //Energy Cap
    public const string ENERGY_CAP_REACHED = "ENERGY_CAP_REACHED";

    // Gear item type name
    public const string ITEM_TYPE_DEFINE_NAME_22006 = "ITEM_TYPE_DEFINE_NAME_22006";

    /// <summary>
    /// This is the only value that is not its identifier, and it starts with an underscore.
    /// Concatenation gives ITEM_TYPE_DEFINE_NAME_22006 + SUFFIX_DESCRIPTION =
    /// "ITEM_TYPE_DEFINE_NAME_22006_DESCRIPTION".
    /// </summary>
    public const string SUFFIX_DESCRIPTION = "_DESCRIPTION";
  }
}
