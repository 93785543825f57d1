/*
 * Plain data naming a weapon family with its id, reference id and icon path.
 */
namespace CyneTor.Type
{
    public class WeaponFamilyConfig
    {
        public uint id;
        public string referenceId = string.Empty;
        public string name = string.Empty;
        public string iconPath = string.Empty;
    }
}
