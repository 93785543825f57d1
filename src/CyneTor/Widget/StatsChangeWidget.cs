/*
 * Fills four upgrade rows that compare a soldier before and after a change. The stamina, firearm
 * and electronics rows show psDefense, psOffense and psSpecial from the two Stat values, each with
 * a gain label. The power row takes its values from the two progressions and has no gain label.
 */
using UnityEngine;

namespace CyneTor.Widget {
  using Type = CyneTor.Type;

  public class StatsChangeWidget : MonoBehaviour {
    [SerializeField]
    private StatUpgradeLineWidget _statLineStamina = null;
    [SerializeField]
    private StatUpgradeLineWidget _statLineFirearm = null;
    [SerializeField]
    private StatUpgradeLineWidget _statLineElectronics = null;
    [SerializeField]
    private StatUpgradeLineWithoutGainWidget _statLinePower = null;

    public void PopulateStatsChange(
      Type.SoldierProgression baseSoldierProgression, Type.SoldierProgression resultSoldierProgression,
      Type.Stat baseStat, Type.Stat resultStat) {

      this._statLineStamina.SetStatLine(baseStat.psDefense, resultStat.psDefense);
      this._statLineFirearm.SetStatLine(baseStat.psOffense, resultStat.psOffense);
      this._statLineElectronics.SetStatLine(baseStat.psSpecial, resultStat.psSpecial);
      this._statLinePower.SetStatLine(baseSoldierProgression.power, resultSoldierProgression.power);
    }
  }
}
