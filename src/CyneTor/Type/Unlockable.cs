/*
 * Plain data holder for an unlockable's name, description and optional icon, all set by the
 * constructor.
 */
using UnityEngine;

namespace CyneTor.Type
{
    public class Unlockable
    {
        public Sprite icon;
        public string name = string.Empty;
        public string description = string.Empty;

        public Unlockable(string name, string description, Sprite icon = null)
        {
            this.name = name;
            this.description = description;
            this.icon = icon;
        }
    }
}
