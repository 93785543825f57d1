/*
 * Adds tiles to the pool and binds each one to fight and clear callbacks before initialising it
 * from args.
 */
using System;
using CyneTor.Helper;

namespace CyneTor.Widget
{
  public class PVEFindItemTilePoolWidget : TilePoolWidget<FindItemPVETileWidget>
  {
  //--------------------------------PUBLIC METHODS--------------------------------//
  
    protected override void AddTile(int index, params object[] args)
    {
        base.AddTile(index);
        // args must hold [0] the fight Action<uint>, [1] the clear Action<uint> and [2] a value
        // passed through ToString; otherwise the cast throws.
        _tiles[index].onFightButtonClicked.Bind((Action<uint>)args[0]);
        _tiles[index].onClearButtonClicked.Bind((Action<uint>)args[1]);
        _tiles[index].InitPVEFindItemTile((args[2]).ToString());
    }
  }
}
