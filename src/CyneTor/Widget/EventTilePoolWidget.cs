/*
 * Pools event choice tiles and initialises each new tile's enter button just after the base pool
 * creates the tile.
 */
using UnityEngine;

namespace CyneTor.Widget
{
	public class EventTilePoolWidget : TilePoolWidget<EventChoiceTileWidget>
	{
		protected override void AddTile (int index, params object[] args)
		{
			base.AddTile (index);
			_tiles[index].enterButton.InitButton();
		}
	}
}
