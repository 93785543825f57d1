/*
 * Tile pool for clickable soldier portraits that connects each new tile's click signal to a
 * caller-supplied handler.
 */
using Signal;

namespace CyneTor.Widget
{
    public class ClickablePortraitPoolWidget : TilePoolWidget<ClickablePortraitWidget>
    {
        protected override void AddTile(int index, params object[] args)
        {
            base.AddTile(index, args);
            // args[0] must be an Action<uint>, otherwise the cast throws.
            _tiles[index].onTileClicked.Bind((System.Action<uint>)args[0]);
        }
    }
}
