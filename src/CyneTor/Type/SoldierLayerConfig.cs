/*
 * Pairs an id with a name and an icon path. The icon is an empty string when the argument is
 * omitted.
 */
namespace CyneTor.Type 
{
    public class SoldierLayerConfig
    {
        public uint id;
        public string name = string.Empty;
        public string icon = string.Empty;

        public SoldierLayerConfig(uint id, string name, string icon = "")
        {
            this.id = id;
            this.name = name;
            this.icon = icon;
        }
    }
}
