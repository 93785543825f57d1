/*
 * Store sub-tile for bundles that only shows a timer text, set exactly as given.
 */
using UnityEngine;

namespace CyneTor.Widget {
  using Tool = CyneTor.Tool;

  public class StoreSubTileBundleWidget : AbstractStoreSubTileWidget {
    [SerializeField]
    private Tool.CustomText _timer = null;

    public void SetBundleTile(string timer){
      this._timer.text = timer;
    }
  }
}
