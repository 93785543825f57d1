/*
 * Shows a training mat's level and the number held, and hides itself when none are held.
 */
using UnityEngine;
using Tool = CyneTor.Tool;

namespace CyneTor.Widget {
  public class TrainingMatWidget : MonoBehaviour {
    [SerializeField]
    private Tool.CustomText _levelText = null;
    [SerializeField]
    private Tool.CustomText _amountText = null;

    public void SetTrainingMat(int level, int amount) {
      // The level is zero-based, so level 0 shows as "1".
      this._levelText.text = string.Empty + (level + 1);
      UpdateAmount(amount);
    }

    public void UpdateAmount(int amount) {
      // A zero or negative amount hides the whole widget; an amount of 3 shows "x3".
      if(amount > 0) {
        this.gameObject.SetActive(true);
        this._amountText.text = "x" + amount;
      } else {
        this.gameObject.SetActive(false);
      }
    }
  }
}
