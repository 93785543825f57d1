/*
 * Consumable item tile that splits an "owned/total" string into a main quantity and a grey total,
 * and can switch to a disabled material.
 */
using CyneTor.Helper;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Widget
{
    public class ConsumableItemTileWidget : ItemTileWidget
    {
        [SerializeField] protected Tool.CustomText _itemTotalQuantityText;
        [SerializeField] private Material _disabledMaterial;

        public override void SetItemTile(Sprite icon, string text, uint itemId, bool isFirstClearReward = false)
        {
            // The text must contain '/'. For example, "3/10" passes "3" to the base and shows
            // "/10". Without a slash, index 1 throws IndexOutOfRangeException.
            base.SetItemTile(icon, text.Split('/')[0], itemId, isFirstClearReward);
            _itemTotalQuantityText.text = "/" + text.Split('/')[1];
            _itemTotalQuantityText.color = CustomColorHelper.DISABLE_GREY;

            _itemIcon.color = CustomColorHelper.PUR_WHITE;
        }

        public void SetDisable()
        {
            // The disabled look swaps in a material and greys the quantity text.
            _itemIcon.material = _disabledMaterial;
            _itemText.color = CustomColorHelper.DISABLE_GREY;
        }

        public void SetEnable()
        {
            // Setting the material to null returns the icon to the default UI material.
            _itemIcon.material = null;
            _itemText.color = CustomColorHelper.PUR_WHITE;
        }
    }
}
