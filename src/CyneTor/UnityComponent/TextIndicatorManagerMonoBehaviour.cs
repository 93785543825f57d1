/*
 * Spawns floating text indicators for a character and merges quick repeats into one. Launch
 * creates a new indicator unless the same-text timer is still running and the colours share a blue
 * channel; in that case the current indicator takes the new text. A separate DELAY_DURATION timer
 * releases queued entries one at a time.
 */
using CyneTor.Type;
using Valmetec.Type;
using System.Collections.Generic;
using UnityEngine;

namespace CyneTor.UnityComponent {
    public class TextIndicatorManagerMonoBehaviour : MonoBehaviour {
        /// <summary>
        /// Spacing between queued entries.
        /// </summary>
        private readonly float DELAY_DURATION = 0.15f;
        private readonly float SAME_TEXT_DURATION = 0.4f;

        private Timer _sameTextTimer;
        private TextIndicatorMonoBehaviour _currentTextIndicatorView;

        private Timer _timer;
        public TextIndicatorMonoBehaviour       TextIndicatorPrefab;

        private List<TextAndColor> _list = new List<TextAndColor>();

        public virtual void Start () {
            _timer = new Timer (DELAY_DURATION, false);
            _timer.stopped.Bind (TimerStoppedHandler);
            _timer.Start ();
        }

        /// <summary>
        /// Shows one queued entry per tick and then restarts; when the queue is empty, the timer is
        /// left stopped.
        /// </summary>
        private void TimerStoppedHandler(Timer timer) {
            if (_list.Count > 0) {
                CreateNewInstance (_list[0].text, _list[0].color, 1);
                _list.RemoveAt (0);
                _timer.Reset (true);
            }
        }

        public virtual void Launch(string textToDisplay, Color color) {
            CreateNewInstance (textToDisplay, color, 1);
        }

        public virtual void Launch(string textToDisplay, Color color, float scale) {
            CreateNewInstance (textToDisplay, color, scale);
        }

        private void CreateNewInstance(string textToDisplay, Color color, float scale) {
            if (gameObject != null) {

                // Only the blue channel is compared, so the alpha the indicator animates never
                // splits indicators.
                if (_sameTextTimer == null || !_sameTextTimer.isRunning || (_currentTextIndicatorView != null && _currentTextIndicatorView.text.color.b != color.b) ) {
                    TextIndicatorMonoBehaviour textIndicatorView = GameObject.Instantiate (TextIndicatorPrefab);
                    textIndicatorView.Launch (textToDisplay, transform, color, scale);
                    _currentTextIndicatorView = textIndicatorView;
                } else {
                    // For example, "12" then "8" within the window give one indicator reading
                    // "20".
                    _currentTextIndicatorView.LaunchAgain (textToDisplay);
                }

                // The window restarts on every launch, so a steady stream keeps merging.
                if (_sameTextTimer == null) {
                    _sameTextTimer = new Timer (SAME_TEXT_DURATION, false);
                    _sameTextTimer.Start ();
                } else {
                    _sameTextTimer.Reset (true);
                }
            }
        }

        public void OnDestroy() {
            if (_timer != null) {
                _timer.Dispose ();
            }
        }
    }
}
