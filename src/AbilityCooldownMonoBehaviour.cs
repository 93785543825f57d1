/*
 * Shows a recharge gauge: Display stores a Timer and activates this object, Update fills the gauge
 * from it each frame, and Hide deactivates the object.
 */
using Fentanor.AI.Core.Msa;
using UnityEngine;
using UnityEngine.UI;

public class AbilityCooldownMonoBehaviour : MonoBehaviour {
    public Image gaugeImage;

    private Timer _rechargeTimer;

    public void Display(Timer rechargeTimer) {
        _rechargeTimer = rechargeTimer;
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void Update() {

        if (_rechargeTimer != null) {
            if (_rechargeTimer.isRunning) {
                gaugeImage.fillAmount = _rechargeTimer.totalTime / _rechargeTimer.time;
            }
            else {
                // A timer that is not running shows a full gauge.
                gaugeImage.fillAmount = 1;
            }
        }
    }

}
