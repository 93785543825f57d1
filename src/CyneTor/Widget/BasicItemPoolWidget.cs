/*
 * Item tile pool using the generic pool with nothing added.
 */
namespace CyneTor.Widget
{
    public class BasicItemPoolWidget : TilePoolWidget<ItemTileWidget>
    {
    }
}
