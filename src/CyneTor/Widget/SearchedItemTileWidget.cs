/*
 * Wraps an item tile prefab with an "Owned:" caption and a blue border. Init creates the inner
 * tile, sizes this widget to the prefab's size and sets the colours. SetItemTile then passes icon,
 * text and id through to the inner tile and writes the caption.
 */
using CyneTor.View;
using CyneTor.Type;
using CyneTor.Tool;
using UnityEngine;
using CyneTor.Helper;

namespace CyneTor.Widget
{
    public class SearchedItemTileWidget : MonoBehaviour
    {
        [SerializeField]
        private ItemTileWidget _itemTileWidgetPrefab;
        [SerializeField]
        protected CustomText _completion;
        [SerializeField]
        protected UnityEngine.UI.Image _border;


        private ItemTileWidget _itemTileWidget;
        private const string OWN_KEYWORD = "Owned: ";


        public void Init()
        {
            _itemTileWidget = GameObject.Instantiate(_itemTileWidgetPrefab).GetComponent<ItemTileWidget>();
            _itemTileWidget.transform.SetParent(transform);
            // The first sibling is drawn first, so the border and caption siblings render on top
            // of the tile.
            _itemTileWidget.transform.SetAsFirstSibling();
            _itemTileWidget.transform.localScale = Vector2.one;
            _itemTileWidget.transform.localPosition = Vector2.zero;

            // The size is read from the prefab asset, so this widget takes the tile's designed
            // size.
            var sizeDelta = _itemTileWidgetPrefab.transform.GetComponent<RectTransform>().sizeDelta;
            RectTransform rect = transform.GetComponent<RectTransform>();
            rect.sizeDelta = sizeDelta;

            _border.color = CustomColorHelper.FIND_ITEM_BLUE;
            _completion.transform.parent.GetComponent<UnityEngine.UI.Image>().color = CustomColorHelper.FIND_ITEM_BLUE;
            _completion.color = CustomColorHelper.PUR_BLACK;
        }

        public void SetItemTile(Sprite icon, string text, uint itemId, string completion)
        {
            _itemTileWidget.SetItemTile(icon, text, itemId, false);
            // For example, completion "3/10" shows "Owned: 3/10". Init must have run first.
            _completion.text = OWN_KEYWORD + completion;
        }
    }
}
