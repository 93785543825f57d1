/*
 * Fixes the string keys for agent, weapon, targeting and ability values kept on a blackboard. The
 * class holds only constants, so all behaviour lives in whatever reads and writes these keys. The
 * key text, not the field name, is what must match. A field can be renamed freely, but changing a
 * value loses every entry stored under the old text.
 */
namespace CyneTor.Helper
{
    public static class BlackboardHelper
    {
        public static readonly string SOLDIER                   = "Soldier";
        public static readonly string MARKED                    = "Marked";
        public static readonly string ANCHOR                    = "anchor";
        /// <summary>
        /// These weapon keys use lower camel case, while most keys further down start with a
        /// capital, so match the casing exactly as written when adding entries.
        /// </summary>
        public static readonly string CAN_MOVE_WHILE_SHOOT      = "canMoveWhileShoot";
        public static readonly string MAGAZINE_SIZE             = "magazineSize";
        public static readonly string DMG                       = "dmg";
        public static readonly string MAX_RANGE                 = "maxRange";
        public static readonly string RANGE_CURVE               = "rangeCurve";
        public static readonly string BULLET_COUNT              = "bulletCount";
        public static readonly string BULLET_ROOT_ANCHOR        = "bulletRootAnchor";
        public static readonly string BULLET_PREFAB_PATH        = "bulletPrefabPath";
        public static readonly string BULLET_SPEED              = "bulletSpeed";
        public static readonly string MUZZLE_FLASH_ROOT_ANCHOR  = "muzzleFlashRootAnchor";
        public static readonly string ARE_MUZZLE_FLASH_ANIMATED = "areMuzzleFlashAnimated";
        public static readonly string MUZZLE_FLASH_LIFETIME     = "muzzleFlashLifetime";
        public static readonly string RANGE                     = "range";
        public static readonly string RELOAD_TIME               = "reloadTime";
        public static readonly string SHOOT_PER_SECOND          = "shootPerSecond";
        public static readonly string ACCURACY                  = "accuracy";
        public static readonly string NAME                      = "name";
        public static readonly string SPAWN_INDEX               = "SpawnIndex";
        public static readonly string DEPLOY_COVER              = "DeployCover";
        public static readonly string TARGET_POSITION           = "TargetPosition";
        public static readonly string TARGET_COVER              = "TargetCover";
        public static readonly string TARGET_COVER_POSITION     = "TargetCoverPosition";
        public static readonly string ACTIVE_ABILITY_WEAPON     = "ActiveAbilityWeapon";
        public static readonly string PASSIVE_ABILITY_WEAPON    = "PassiveAbilityWeapon";
        public static readonly string BATTLE_WEAPON             = "BattleWeapon";
        public static readonly string HISTORICS                 = "Historics";
        public static readonly string ASSISTING_AGENTS          = "AssistingAgents";
        /// <summary>
        /// The stored text "FireSupportOutOfCover" differs from the field name, so search for that
        /// text, not the name, when tracing this entry.
        /// </summary>
        public static readonly string ASSISTING_AGENT_POSITION  = "FireSupportOutOfCover";
        /// <summary>
        /// Same text as CoverHelper.COVER_KEY, so either constant names the same entry.
        /// </summary>
        public static readonly string COVER                     = "Cover";
    }
}
