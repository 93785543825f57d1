/*
 * A single floating text that scales and fades by two curves over a timer, then destroys its own
 * game object when the timer stops. Launch must run before the first Update, because Update reads
 * the timer that Launch creates. LaunchAgain merges new text and restarts the timer.
 */
using UnityEngine;
using UnityEngine.UI;
using Valmetec.Type;

namespace CyneTor.UnityComponent {
    public class TextIndicatorMonoBehaviour : MonoBehaviour {
        public Text text;

        private Timer _timer;

        private readonly float DURATION = 0.4f;
        private readonly Vector3 INITIAL_DELTA  = new Vector3(0, 0, 0);

        /// <summary>
        /// Both defaults evaluate to 0 everywhere, so scale and alpha depend on curves set in the
        /// Inspector.
        /// </summary>
        public AnimationCurve   curve       = AnimationCurve.Linear (0, 0, 1, 0);
        public AnimationCurve   alphaCurve  = AnimationCurve.Linear (0, 0, 1, 0);

        private float _baseScale = 1;

        public void Launch(string textToDisplay, Transform root, Color color, float scale) {
            transform.SetParent (root);
            transform.localScale = Vector3.one;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localPosition += INITIAL_DELTA;

            // Moves the text 1 world unit toward the camera after the local reset.
            transform.position += (Camera.main.transform.position - transform.position).normalized * 1f;

            _timer = new Timer (DURATION, false);
            _timer.stopped.Bind (TimerStoppedHandler);
            _timer.Start ();
            text.text = textToDisplay;
            text.color = color;

            _baseScale = scale;
        }

        public void LaunchAgain(string textToDisplay) {
            float newText = 0.0f;
            float oldText = 0.0f;

            // Numeric texts are summed, so "12" and "8" give "20", with parsing in the current
            // culture. Any other text replaces the old one.
            if (float.TryParse (textToDisplay, out newText) && float.TryParse (text.text, out oldText)) {
                text.text = (newText + oldText).ToString ();
            } else {
                text.text = textToDisplay;
            }

            _timer.Reset (true);
        }

        private void TimerStoppedHandler(Timer timer) {
            if (gameObject != null) {
                Destroy (gameObject);
            }
        }

        public void Start () {

        }

        public void Update () {
            // The ratio totalTime / time feeds both curves.
            transform.localScale = _baseScale * Vector3.one * curve.Evaluate (_timer.totalTime / _timer.time);

            Color c = text.color;
            c.a = alphaCurve.Evaluate (_timer.totalTime / _timer.time);
            text.color = c;
        }

        public void OnDestroy() {
            _timer.Dispose ();
        }
    }
}
