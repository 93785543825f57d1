/*
 * Plain data for a weapon's shot effect: bullet count and speed, accuracy, and the bullet and
 * muzzle flash prefab paths.
 */
namespace CyneTor.Type
{
    public class WeaponFxConfig
    {
        public int id;
        public int bulletCount;
        public float bulletSpeed;
        public float accuracy = 1f; // between 0(worst shot) and 1(best shot)
        public string bulletPrefabPath = string.Empty;
        public string muzzleFlashPrefabPath = string.Empty;
    }
}
