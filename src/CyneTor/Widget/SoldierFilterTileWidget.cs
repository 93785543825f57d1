/*
 * A filter tile that adds an icon: Init stores the id and name through the base class, then sets
 * the sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Widget
{
    public class SoldierFilterTileWidget : SoldierFilterTileBasicWidget
    {
        [SerializeField]
        private Image _filterImage;

        public void Init(uint id, string name, Sprite icon)
        {
            Init(id, name);
            _filterImage.sprite = icon;
        }
    }
}
