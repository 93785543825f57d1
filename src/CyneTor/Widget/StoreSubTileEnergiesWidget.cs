/*
 * Store sub-tile that shows an energy reward's icon and amount through its currency widget.
 */
using UnityEngine;
using Tool = CyneTor.Tool;

namespace CyneTor.Widget {
  public class StoreSubTileEnergiesWidget : AbstractStoreSubTileWidget {
    [SerializeField]
    private CurrencyWidget _currencyGain = null;

    public void SetEnergiesTile(Sprite icon, int amount){
      this._currencyGain.SetCurrencyTile(icon, amount);
    }
  }
}
