/*
 * Animates a single gun trail from a start point to an end point. Launch records the points and
 * the start time and shows the trail. Update then moves the trail by a curve of elapsed time over
 * _duration and hides it again at the end.
 */
using UnityEngine;

namespace CyneTor.UnityComponent {
    public class GunTrailMonoBehaviour : MonoBehaviour {
    
        [SerializeField]
        private Transform       _trailObject;
        [SerializeField]
        private AnimationCurve  _curve;
        [SerializeField]
        private float           _duration;

        private bool _hasToLerp;
        private float _startTime;

        private TrailRenderer _trailRenderer;

        private Vector3 _startPosition      = new Vector3();
        private Vector3 _finalPosition      = new Vector3();

        public void Awake () {
            _trailRenderer = _trailObject.GetComponent<TrailRenderer> ();
            _trailRenderer.enabled = false;
            _trailObject.gameObject.SetActive(false);
        }

        public void Launch (Vector3 start, Vector3 final) {
            _startPosition = start;
            _finalPosition = final;

            _startTime = Time.time;

            _trailObject.gameObject.SetActive(true);
            _trailObject.transform.position = start;
            _trailRenderer.enabled = true;
            _trailObject.LookAt (final);

            _hasToLerp = true;
        }

        private void Update () {
            if (_hasToLerp == false) {
                return;
            }

            // Example: a _duration of 0.5 with 0.25 s elapsed gives 0.5, which is then fed to the
            // curve.
            float lerp = (Time.time - _startTime)/_duration;

            lerp = _curve.Evaluate(lerp);

            _trailObject.transform.position = Vector3.Lerp (_startPosition, _finalPosition, lerp);

            // The trail ends only when the curve's output reaches 1, not when the time runs out.
            // Lerp clamps, so any value past 1 leaves the trail at the end point.
            if (lerp >= 1) {
                _trailObject.gameObject.SetActive(false);
                _hasToLerp = false;
                _trailRenderer.enabled = false;
            }
        }
    }
}
