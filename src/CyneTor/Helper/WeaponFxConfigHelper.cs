/*
 * Names the weapon effect section and its fields: id, accuracy, bullet count and speed, and the
 * bullet and muzzle flash prefab paths.
 */
namespace CyneTor.Helper
{
    public static class WeaponFxConfigHelper
    {
        public static readonly string ROOT = "weaponFxs";

        public static readonly string ID = "id";
        public static readonly string ACCURACY = "accuracy";
        public static readonly string BULLET_COUNT = "bulletCount";
        public static readonly string BULLET_SPEED = "bulletSpeed";
        public static readonly string BULLET_PREFAB_PATH = "bulletPrefabPath";
        public static readonly string MUZZLEFLASH_PREFAB_PATH = "muzzleFlashPrefabPath";
    }
}
