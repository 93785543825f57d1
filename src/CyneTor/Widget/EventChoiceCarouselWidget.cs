/*
 * Keeps a scrolling row of event choice tiles and creates them from a prefab under the scroll
 * content only when a caller asks for an index. The list only grows: asking for index 3 on an
 * empty list builds four tiles, and later calls reuse them.
 */
using UnityEngine;
using CyneTor.Type;
using CyneTor.Tool;
using UnityEngine.UI;
using Signal;
using System.Collections.Generic;

namespace CyneTor.Widget
{
	public class EventChoiceCarouselWidget : MonoBehaviour
	{
		[SerializeField]
		private EventChoiceTileWidget _eventChoiceTilePrefab;
		
		[SerializeField]
		private ScrollRect _carrouselScroll;
		
		private List<EventChoiceTileWidget> _eventChoiceTiles = new List<EventChoiceTileWidget>();
		
		protected Signal<int> _onTileClicked = new Signal<int>();
		public Signal<int> onTileClicked
		{
			get { return _onTileClicked;}
		}

		public void Awake()
		{
			// Zeroes the viewport's top-right offsets so its edges sit on its anchors.
			_carrouselScroll.viewport.offsetMax = Vector2.zero;
		}

		public EventChoiceTileWidget GetEventTile(int index)
		{

			// Starts at the current count, so with 2 tiles and index 4 it creates tiles 2, 3 and
			// 4. With an index below the count it adds nothing. With a negative index it also adds
			// nothing, and the indexer below throws.
			for(int i = _eventChoiceTiles.Count ; i <= index ; i++)
			{
				_eventChoiceTiles.Add(Instantiate(_eventChoiceTilePrefab));
				_eventChoiceTiles[i].transform.SetParent(_carrouselScroll.content);
				_eventChoiceTiles[i].transform.localScale = Vector3.one;
			}
			
			return _eventChoiceTiles[index];
		}
		
		public int GetEventTilesCount()
		{
			return _eventChoiceTiles.Count;
		}
	}
}
