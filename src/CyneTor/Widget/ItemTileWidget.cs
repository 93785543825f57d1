/*
 * Shows one item and exposes its id through IItemId. Awake tints the tile background. SetItemTile
 * sets the icon, text and id, and SetItemTile is virtual so subclasses can extend it.
 */
using UnityEngine;
using UnityEngine.UI;
using CyneTor.Tool;
using CyneTor.Helper;
using CyneTor.Type;

namespace CyneTor.Widget
{
	public class ItemTileWidget : MonoBehaviour, IItemId
	{

		[SerializeField]
		protected Image _itemIcon;
		
		[SerializeField]
		protected CustomText _itemText;
		
		[SerializeField]
		protected GameObject _firstClearTag;
		
		protected uint _itemId;
		
		void Awake()
		{
			GetComponent<Image>().color = CustomColorHelper.TILE_LIGHTER;
		}

		public virtual void SetItemTile(Sprite icon, string text, uint itemId, bool isFirstClearReward = false)
		{
			_itemIcon.sprite = icon;
			_itemText.text = text;
			_itemId = itemId;
			
			// The first-clear tag is optional in the prefab, so it is toggled only when assigned.
			if (_firstClearTag != null)
			{
				_firstClearTag.SetActive(isFirstClearReward);
			}

		}
		
		public uint GetItemId()
		{
			return _itemId;
		}
	}
}
