/*
 * Holds string keys for ability configuration in three groups: two root names, capitalised field
 * names such as Cooldown, Duration and Usage_Limit, and camelCase keys such as abilityId,
 * behaviourTreePath and the start, run and stop animation names.
 */
namespace CyneTor.Helper
{
    public static class AbilityConfigHelper
    {
        /// <summary>
        /// These are static readonly rather than const, so they are read at run time and cannot
        /// serve as switch case labels or attribute arguments.
        /// </summary>
        public static readonly string ACTIVE_ABILITY_ROOT = "Soldier_Active_Calc";
        public static readonly string PASSIVE_ABILITY_ROOT = "Soldier_Passive_Calc";

        public static readonly string ABILITY_KEY = "Ability_Key";
        public static readonly string ABILITY_KEY_CRC = "Ability_Key_CRC";
        public static readonly string ABILITY_COOLDOWN = "Cooldown";
        public static readonly string ABILITY_DURATION = "Duration";
        public static readonly string ABILITY_USAGE_LIMIT = "Usage_Limit";
        public static readonly string ABILITY_NAME = "Ability_Name";
        public static readonly string ABILITY_DESCRIPTION = "Ability_Description";
        public static readonly string ABILITY_ICON = "Ability_Icon";

        public static readonly string ABILITY_ID = "abilityId";
        public static readonly string TAG = "tag";
        public static readonly string BEHAVIOUR_TREE_PATH = "behaviourTreePath";
        public static readonly string BT_NAME = "btName";
        public static readonly string COLOR = "color";
        public static readonly string MODE = "mode";
        public static readonly string START_ANIMATION = "startAnimation";
        public static readonly string RUN_ANIMATION = "runAnimation";
        public static readonly string STOP_ANIMATION = "stopAnimation";
    }
}
