/*
 * Pools header tiles and fills each new tile's button field from the SF_BasicButton component on
 * the same object.
 */
using UnityEngine;

namespace CyneTor.Widget
{
	public class HeaderTilePoolWidget : TilePoolWidget<HeaderCurrencyWidget>
	{
		protected override void AddTile(int index, params object[] args)
		{
			base.AddTile(index, args);
			_tiles[index].button = _tiles[index].GetComponent<CyneTor.Type.SF_BasicButton>();
		}
	}
}
