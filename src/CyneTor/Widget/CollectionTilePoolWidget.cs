/*
 * Tile pool for soldier collection tiles that binds click and activate handlers and initializes
 * each new tile from the extra args.
 */
using Signal;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Widget
{
    public class CollectionTilePoolWidget : TilePoolWidget<SoldierCollectionTileWidget>
    {
        protected override void AddTile(int index, params object[] args)
        {
            base.AddTile(index, args);
            _tiles[index].onTileClicked.Bind((System.Action<uint>)args[0]);
            _tiles[index].onActivateClicked.Bind((System.Action<uint>)args[1]);
            // The args layout is [0] the click handler and [1] the activate handler, both
            // Action<uint>, then [2] an int and [3] a string for InitTile. A wrong type throws
            // InvalidCastException.
            _tiles[index].InitTile((int)args[2],(string)args[3]);
        }
    }
}
