/*
 * Adds a green gain label to a stat upgrade row, worked out from rounded values: base 10.4 and
 * result 12.6 round to 10 and 13, which shows "+3".
 */
using UnityEngine;

namespace CyneTor.Widget {
  using Tool = CyneTor.Tool;

  public class StatUpgradeLineWidget : StatUpgradeLineWithoutGainWidget {
    [SerializeField]
    private Tool.CustomText _statGain = null;

    public override void SetStatLine(float statBase, float statResult) {
      base.SetStatLine(statBase, statResult);

      this._statGain.text = "+" + (Mathf.RoundToInt(statResult) - Mathf.RoundToInt(statBase));
      this._statGain.color = CyneTor.Helper.CustomColorHelper.VALID_GREEN;
    }
  }
}
