/*
 * Names five asset bundles and gathers them in INITIAL_SET.
 */
namespace CyneTor.Helper
{
    public class AssetBundlesHelper
    {
        public static readonly string AI_ASSETS         = "ai_assets";
        public static readonly string GAMEDATA_ASSETS   = "gamedata_assets";
        public static readonly string UI_ASSETS         = "ui_assets";
        public static readonly string LEVELDESIGN_ASSETS = "leveldesign_assets";
        public static readonly string PREFABS_ASSETS    = "prefabs_assets";

        /// <summary>
        /// Static initializers run in declaration order, so this array sees the five names above.
        /// Moving it before them would fill it with nulls.
        /// </summary>
        public static readonly string[] INITIAL_SET = { AI_ASSETS, GAMEDATA_ASSETS, UI_ASSETS, LEVELDESIGN_ASSETS, PREFABS_ASSETS };

        public AssetBundlesHelper()
        {
        }
    }
}
