/*
 * Tile pool for find-item objectives that wires each new tile from its args: args[0] must be an
 * Action<int> bound as the Go handler, and args[1] is turned into text with ToString.
 */
using CyneTor.Widget;

namespace CyneTor.Widget
{
    public class ObjectiveFindItemTilePoolWidget : TilePoolWidget<FindItemObjectiveTileWidget>
    {

        protected override void AddTile(int index, params object[] args)
        {
            // The base is called without args; only this override reads them.
            base.AddTile(index);
            _tiles[index].onGoButtonClicked.Bind((System.Action<int>)args[0]);
            _tiles[index].InitObjectiveFindItemTile(args[1].ToString());
        }
    }
}
