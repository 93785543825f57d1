/*
 * Shows a reload gauge for a given Timer. The gauge is emptied at Start, fills from the timer only
 * while it runs, and keeps its last value afterwards.
 */
using Fentanor.AI.Core.Msa;
using UnityEngine;
using UnityEngine.UI;

public class ReloadMonoBehaviour : MonoBehaviour {
    public GameObject container;
    public Image gaugeImage;

    private Timer _timer;

    public void Start() {
        gaugeImage.fillAmount = 0;
    }

    public void Display(Timer timer) {
        _timer = timer;
        if (container != null) {
            container.SetActive(true);
        }
    }

    /// <summary>
    /// Only the container is hidden; the timer stays referenced.
    /// </summary>
    public void Hide() {
        if (container != null) {
            container.SetActive(false);
        }
    }

    public void Update() {
        if (_timer != null && _timer.isRunning) {
            gaugeImage.fillAmount = _timer.totalTime / _timer.time;
        }
    }

}
