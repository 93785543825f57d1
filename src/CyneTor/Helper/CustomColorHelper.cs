/*
 * A shared palette of named Unity Color values for the interface. Components run from 0 to 1. The
 * three-argument constructor sets alpha to 1, so only entries given a fourth value are
 * see-through.
 */
using UnityEngine;

namespace CyneTor.Helper
{
    public static class CustomColorHelper
    {
        /// <summary>
        /// These are plain static fields, not readonly, so assigning one anywhere changes it for
        /// every later reader.
        /// </summary>
        public static Color PUR_WHITE       = Color.white;
        public static Color WARM_GREY       = new Color(0.7882353f, 0.7882353f, 0.7882353f);
        public static Color DARK_GREY       = new Color(0.5529412f, 0.5764706f, 0.5921569f);
        public static Color DISABLE_GREY    = new Color(0.5019608f, 0.5019608f, 0.5019608f);
            
        public static Color PUR_BLACK       = Color.black;

        public static Color SUN_YELLOW      = new Color(0.98039216f, 0.8f, 0.1254902f);
        public static Color FADING_YELLOW   = new Color(0.45333335f, 0.3647059f, 0.023529412f);

        public static Color ALERT_RED       = new Color(1f, 0.5529412f, 0.5372549f);
        public static Color PUR_RED         = new Color(1f, 0f, 0);
        public static Color DARK_RED        = new Color(0.49803922f, 0.105882354f, 0.07450981f);

        public static Color CLEAR_BLUE      = new Color(0.80784315f, 0.92941177f, 0.9607843f);
        public static Color ACTIVE_BLUE     = new Color(0.60784316f, 0.99215686f, 1f);
        public static Color MARIN_BLUE      = new Color(0.25882354f, 0.32156864f, 0.37254903f);
        public static Color TURQUOISE       = new Color(0.16078432f, 0.4f, 0.4392157f);
        public static Color FIND_ITEM_BLUE  = new Color(0f, 0.5568628f, 1f);

        public static Color VALID_GREEN     = new Color(0.4117647f, 0.8352941f, 0.23137255f);
        public static Color POWER_GREEN     = new Color(0.22745098f, 1f, 0.6862745f);

        public static Color EVENT_PURPLE    = new Color(0.44313726f, 0.32156864f, 0.5568628f);

        /// <summary>
        /// All four components are zero; with alpha 0, anything drawn in this colour is invisible
        /// whatever its RGB.
        /// </summary>
        public static Color TRANSPARENT     = new Color(0f, 0f, 0f, 0f);

        /// Color of tiles in a portal
        public static Color TILE_NORMAL     = new Color(0f, 0f, 0f, 0.4f);
        /// <summary>
        /// Same black as TILE_NORMAL at lower alpha, 0.3 against 0.4, so the tile darkens less.
        /// </summary>
        public static Color TILE_LIGHTER    = new Color(0f, 0f, 0f, 0.3f);
        public static Color TILE_ACTIVATE   = new Color(0.1254902f, 0.44705883f, 0.4862745f, 0.55f);
        /// <summary>
        /// The detailed variants keep the RGB of their plain twins at lower alpha: 0.4 against 0.55
        /// here, and 0.2 against 0.3 for DETAILED_TILE_RED.
        /// </summary>
        public static Color DETAILED_TILE_ACTIVATE = new Color(0.1254902f, 0.44705883f, 0.4862745f, 0.4f);
        public static Color TILE_LOCK       = new Color(0.4627451f, 0.4627451f, 0.4627451f, 0.5f);
        public static Color TILE_RED        = new Color(1f, 0f, 0f, 0.3f);
        public static Color DETAILED_TILE_RED = new Color(1f, 0f, 0f, 0.2f);
        public static Color TILE_WHITE      = new Color(1f, 1f, 1f, 0.1f);


        /// Color of the ennemy pannel in the mission choice page
        public static Color MISSION_CHOICE_ENNEMY_BACKGROUND    = new Color(0.09411765f, 0.43137255f, 0.49803922f, 0.5f);
        /// <summary>
        /// Shares the 0.5 alpha of the normal background, so only the hue changes for the hard
        /// variant.
        /// </summary>
        public static Color MISSION_CHOICE_ENNEMY_BACKGROUND_HARD = new Color(0.61960787f, 0f, 0f, 0.5f);

        ///Color of halo in power soldier screen
        public static Color SOLDIER_UPGRADE_HALO    = new Color(0.24705882f, 1f, 1f);

        ///Color of power bar in screen
        public static Color SOLDIER_TANKINESS       = new Color(0f, 0.8509804f, 0.8666667f);
        /// <summary>
        /// Each stat bar colour is opaque because it uses the three-argument constructor.
        /// </summary>
        public static Color SOLDIER_DAMAGE          = new Color(0.96862745f, 0.13725491f, 0.16470589f);
        public static Color SOLDIER_SUPPORT         = new Color(0.24313726f, 0.8627451f, 0.5372549f);
        public static Color SOLDIER_CC              = new Color(1f, 0.84313726f, 0f);
    }
}
