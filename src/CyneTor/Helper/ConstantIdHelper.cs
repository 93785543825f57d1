/*
 * Fixed unsigned ids that select entries in the loaded constants, as CampaignHelper does with
 * constantModel.idToConstant. Lookups compare only the number, so each value must equal the id in
 * the data exactly. The field name plays no part, and two fields sharing a number would read the
 * same constant.
 */
namespace CyneTor.Helper
{
    public static class ConstantIdHelper
    {
        /// <summary>
        /// An id absent from the loaded data makes a direct dictionary lookup throw
        /// KeyNotFoundException, as in CampaignHelper.
        /// </summary>
        public static readonly uint ARMOR_EFFECT_SCALER    = 3148367478u;

        public static readonly uint AP_MOD_RIGHT            = 960915014u;
        public static readonly uint AP_MOD_LEFT             = 788737388u;
        public static readonly uint ARMOR_MAX               = 2078678536u;
        public static readonly uint SKILL_ARMOR_MAX         = 694799709u;
        public static readonly uint RESISTENCE_EFFECT_SCALER= 1088012915u;
        public static readonly uint PLAYER_MAX_LEVEL        = 1504214004u;
        public static readonly uint SOLDIER_RANK_MAX        = 4120112804u;
        public static readonly uint SOLDIER_OVERVIEW_MAX    = 4186578637u;
        public static readonly uint NEXT_WAVE_SOLDIER_HEAL_PERCENT = 2093493648u;
        public static readonly uint SHIELD_DURATION         = 3933445700u;
        public static readonly uint ABILITY_CAST_DELAY_DURATION = 2046447867u;
        public static readonly uint ABILITY_CHANNEL_VALUE   = 3328386872u;
        public static readonly uint ABILITY_START_CHARGE_PERCENT = 1795561825u;
        public static readonly uint ORDER_SPLASH_DURATION = 4254948376u;
        public static readonly uint ORDER_TRESHOLD_DURATION = 3284832401u;
        public static readonly uint ORDER_DISPLAY_DELAY_DURATION = 3515320870u;
        public static readonly uint ORDER_TUTORIAL_DISPLAY_DURATION = 4098502967u;
        public static readonly uint ORDER_COUNT             = 3865572485u;
        public static readonly uint AVOID_EFFECTS_MOD       = 126959899u;
        public static readonly uint PVE_ENERGY_REGEN        = 2675658025u;
        public static readonly uint CYCLIC_SHOP_REFRESH     = 2217774813u;
        /// <summary>
        /// CampaignHelper.GetNbMissionsPossible reads this, cast to int, as the daily completion
        /// cap for chapters whose type is not NORMAL.
        /// </summary>
        public static readonly uint MISSION_HARD_COMPLETION_LIMIT = 3336206318u;
        public static readonly uint PVE_ENERGY_COST         = 806186483u;
        public static readonly uint PVE_ENERGY_BUY_AMOUNT   = 1790334950u;
        /// <summary>
        /// Each shooting rate has its own id, so a new kind needs a new field here and a matching
        /// entry in the data.
        /// </summary>
        public static readonly uint SHOOTING_RATE_AR        = 4252285183u;
        public static readonly uint SHOOTING_RATE_SG        = 819053055u;
        public static readonly uint SHOOTING_RATE_SMG       = 3994752220u;
        public static readonly uint SHOOTING_RATE_LMG       = 479962258u;
        public static readonly uint SHOOTING_RATE_GUN       = 842240104u;
        public static readonly uint SHOOTING_RATE_SNIPER    = 3008255902u;
        public static readonly uint EVENT_ENERGY_REGEN      = 1940091053u;
        public static readonly uint EVENT_ENERGY_MAX        = 1160866487u;
    }
}
