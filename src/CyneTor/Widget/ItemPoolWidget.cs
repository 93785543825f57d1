/*
 * Pools item tiles inside a ScrollRect, building on BasicItemPoolWidget. Init must run first. It
 * finds the ScrollRect, reads the content's LayoutGroup, sizes the layout from the tile prefab and
 * optionally creates a searched-item tile. After each refresh, a horizontal pool set to dynamic
 * alignment centres its content when the tiles fit and anchors it left when they overflow.
 */
using UnityEngine;
using UnityEngine.UI;
using CyneTor.Type;

namespace CyneTor.Widget
{
	public class ItemPoolWidget : BasicItemPoolWidget
	{
		[SerializeField]
		private SearchedItemTileWidget _searchedItemTilePrefab;
		
		bool _isDynamicallyAlign;
		bool _displaySearchedItem;
		
		SearchedItemTileWidget _searchedItemTile;
		private ScrollRect _scrollRect;
		private LayoutGroup _contentLayout;
		
		public void Init(bool isDynamicallyAlign, bool containSearchedItem = true)
		{
			base.Init();
			_scrollRect = gameObject.GetComponentInChildren<ScrollRect>();
			SetAlignmentType(isDynamicallyAlign);
			
			_contentLayout = _scrollRect.content.GetComponent<LayoutGroup>();
			
			// Matches the exact layout type, so subclasses of these groups get no sizing. A
			// horizontal pool sets its own height to the prefab height with zero width delta. A
			// grid uses the prefab size as its cell size.
			if (_contentLayout.GetType() == typeof(HorizontalLayoutGroup))
			{
				((RectTransform)transform).sizeDelta =
					new Vector2(0, (float)((RectTransform)_tilePrefab.transform).rect.height);
			}
			else
			{
				if (_contentLayout.GetType() == typeof(GridLayoutGroup))
				{
					((GridLayoutGroup)_contentLayout).cellSize = _tilePrefab.transform.GetComponent<RectTransform>().rect.size;
				}
			}
			
			_displaySearchedItem = containSearchedItem;
					
			if (_displaySearchedItem)
			{
				// Created only when containSearchedItem is true. Otherwise SetSearchedItemTile and
				// HideSearchedTile have no tile to use.
				_searchedItemTile = Instantiate(_searchedItemTilePrefab).GetComponent<SearchedItemTileWidget>();
				_searchedItemTile.transform.SetParent(_scrollRect.content.transform);
				_searchedItemTile.transform.localScale = Vector3.one;
				_searchedItemTile.Init();
			}
		}
		
		protected override void AddTile(int index, params object[] args)
		{
			// Appends and then reads at index, so index must equal _tiles.Count before the call.
			_tiles.Add(((GameObject)Instantiate(_tilePrefab)).GetComponent<ItemTileWidget>());
			_tiles[index].transform.SetParent(_scrollRect.content);
			_tiles[index].transform.localScale = Vector3.one;
		}
		
		public override void EndOfRefresh(int nbUsedTiles)
		{
			base.EndOfRefresh(nbUsedTiles);
			
			if (_contentLayout.GetType() == typeof(HorizontalLayoutGroup) && _isDynamicallyAlign)
			{
				ReAlignScrollRect(nbUsedTiles);
			}
		}
		
		public void ReAlignScrollRect(int nbUsedTiles)
		{
			Vector3 centerAnchor = new Vector2(0.5f, 0);
			Vector3 centerAnchor2 = new Vector2(0.5f, 1f);
			Vector3 leftAnchor = new Vector2(0, 0);
			Vector3 leftAnchor2 = new Vector2(0, 1f);

			// With a 100-wide prefab, 3 tiles, spacing 10 and padding 5 on each side: 300 + 20 +
			// 10 = 330.
			float contentWidth = (float)((RectTransform)_tilePrefab.transform).rect.width * nbUsedTiles + ((HorizontalLayoutGroup)_contentLayout).spacing * (nbUsedTiles - 1) + _contentLayout.padding.left + _contentLayout.padding.right;

			// When the content overflows, left anchors and pivot make scrolling start at the first
			// tile. Otherwise the tiles sit centred in the viewport.
			if (contentWidth > _scrollRect.viewport.rect.width)
			{
				_scrollRect.content.anchorMin = leftAnchor;
				_scrollRect.content.anchorMax = leftAnchor2;
				_scrollRect.content.pivot = leftAnchor;
			}
			else
			{
				_scrollRect.content.anchorMin = centerAnchor;
				_scrollRect.content.anchorMax = centerAnchor2;
				_scrollRect.content.pivot = centerAnchor;
			}
			// Resets the anchored position to (0, 0) after the anchors change.
			_scrollRect.content.anchoredPosition = leftAnchor;
		}
		
		public void SetAlignmentType(bool isDynamicallyAlign)
		{
			_isDynamicallyAlign = isDynamicallyAlign;
		}
		
		public void ResetContentPosition()
		{
			_scrollRect.content.localPosition = Vector3.zero;
		}
		
		public void SetSearchedItemTile(string title, Sprite icon, uint itemId, string completion)
		{
			// An itemId of 0 means there is no searched item and hides the tile.
			if (itemId == 0)
			{
				_searchedItemTile.gameObject.SetActive(false);
			}
			else
			{
				_searchedItemTile.gameObject.SetActive(true);
				_searchedItemTile.SetItemTile(icon, title, itemId, completion);
			}
		}

		public void HideSearchedTile()
		{
			_searchedItemTile.gameObject.SetActive(false);
		}

	}
}
