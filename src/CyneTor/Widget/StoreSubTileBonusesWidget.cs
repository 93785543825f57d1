/*
 * Store sub-tile that shows a bonus reward's icon and amount through its currency widget.
 */
using UnityEngine;

namespace CyneTor.Widget {
  public class StoreSubTileBonusesWidget : AbstractStoreSubTileWidget {
    [SerializeField]
    private CurrencyWidget _currencyGain = null;

    public void SetBonusesTile(Sprite icon, int amount) {
      this._currencyGain.SetCurrencyTile(icon, amount);
    }
  }
}
