/*
 * Pools store tiles and calls Init once on each newly created tile.
 */
namespace CyneTor.Widget {
  public class StorePoolWidget : TilePoolWidget<StoreTileWidget> {
    protected override void AddTile(int index, params object[] args) {
      base.AddTile(index);
      this._tiles[index].Init();
    }
  }
}
