/*
 * Shows an ability icon with a progress overlay for a set duration. Display starts a new Timer on
 * the environment fetched in Start, Update drives the progress fill from that timer, and the
 * timer's stopped event hides the background, icon and progress images together.
 */
using Fentanor.AI.Core.Msa;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.UnityComponent {
    public class AbilityIconManagerMonoBehaviour : MonoBehaviour {
        public Image backgroundImage;
        public Image iconImage;
        public Image progressImage;

        private Timer _timer;
        private Environment _env;
        public bool progressive = true;

        public void Start () {
            // If Display runs before this, the Timer is given a null environment.
            _env = EnvironmentManager.instance.GetEnvironment (0);
        }

        public void Display (Sprite sprite, float duration, Color color) {
            iconImage.sprite = sprite;
            SetActive (true);

            if (_timer != null) {
                _timer.Dispose ();
            }

            _timer = new Timer (duration, false, _env);
            _timer.Start ();
            _timer.stopped.Bind (TimerStoppedHandler);

            progressImage.color = color;
        }

        private void SetActive(bool active) {
            backgroundImage.gameObject.SetActive (active);
            iconImage.gameObject.SetActive (active);
            progressImage.gameObject.SetActive (active);
        }

        private void TimerStoppedHandler(Timer timer) {
            SetActive (false);
        }

        public void Clear() {
            if (_timer != null) {
                _timer.Dispose ();
            }
            // Reuses the stopped handler only to hide the images; its argument is ignored.
            TimerStoppedHandler (null);
        }

        public void Update () {
            if (_timer != null && _timer.isRunning) {
                // Non-progressive mode inverts the ratio, so 0.25 becomes 0.75.
                progressImage.fillAmount = progressive ? _timer.currentTime / _timer.time : 1 - _timer.currentTime / _timer.time;
            }
        }

        public void OnDestroy () {
            if (_timer != null) {
                _timer.Dispose ();
            }
        }
    }
}
