/*
 * Store sub-tile that shows a currency reward's icon and amount through its currency widget.
 */
using UnityEngine;

namespace CyneTor.Widget {
  public class StoreSubTileCurrenciesWidget : AbstractStoreSubTileWidget {
    [SerializeField]
    private CurrencyWidget _currencyGain = null;

    public void SetBundleTile(Sprite icon, int amount){
      this._currencyGain.SetCurrencyTile(icon, amount);
    }
  }
}
