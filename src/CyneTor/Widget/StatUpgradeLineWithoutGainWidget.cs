/*
 * Shows a stat's base value in grey and its upgraded value in blue, each formatted with no
 * decimals, plus an optional stat name in upper case.
 */
using UnityEngine;

namespace CyneTor.Widget {
  using Tool = CyneTor.Tool;
  using Helper = CyneTor.Helper;

  public class StatUpgradeLineWithoutGainWidget : MonoBehaviour {
    [SerializeField]
    private Tool.CustomText _statBase = null;
    [SerializeField]
    private Tool.CustomText _statResult = null;
    [SerializeField]
    private Tool.CustomText _statName = null;

    public virtual void SetStatLine(float statBase, float statResult) {
      this._statBase.text = string.Empty + statBase.ToString("F0");
      this._statBase.color = Helper.CustomColorHelper.DISABLE_GREY;
      this._statResult.text = string.Empty + statResult.ToString("F0");
      this._statResult.color = Helper.CustomColorHelper.ACTIVE_BLUE;
    }

    public virtual void SetStatLine(float statBase, float statResult, string statName) {
      // This call is virtual, so on a StatUpgradeLineWidget the gain label is filled as well.
      this.SetStatLine(statBase, statResult);
      this._statName.text = statName.ToUpper();
    }
  }
}
