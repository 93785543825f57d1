/*
 * Two plain data holders for describing a stat: one carries a loaded Sprite with text, the other
 * carries lookup keys and an icon path.
 */
using UnityEngine;

namespace CyneTor.Type
{
    public class StatDescriptionAsset
    {
        public Sprite icon;

        public string name = string.Empty;
        public string description = string.Empty;
    }

    public class StatDescripton
    {
        public string nameKey = string.Empty;
        public string descriptionKey = string.Empty;
        public string iconPath = string.Empty;
    }
}
