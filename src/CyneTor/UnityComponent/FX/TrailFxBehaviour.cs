/*
 * Moves a trail renderer along a parabola from a source agent to a targeted agent. Reset fits the
 * arc and speed to the horizontal distance, and Update advances along the arc each frame,
 * executing _ended and stopping on arrival. Pause and Resume only toggle the movement.
 */
using UnityEngine;

namespace CyneTor.UnityComponent.FX {
    [RequireComponent(typeof(TrailRenderer))]
    public class TrailFxBehaviour : AbstractInGameFxBehaviour {
        [SerializeField]
        protected Vector3 _sourceOffset = Vector3.zero;
        [SerializeField]
        protected float _targetYOffset = 0f;

        [Space]
        [SerializeField]
        private AnimationCurve _heightCurve = new AnimationCurve ();
        [SerializeField]
        private AnimationCurve _speedCurve = new AnimationCurve ();

        protected TrailRenderer _trailRenderer;

        protected Vector3 _startingPos = Vector3.zero;

        protected Vector3 _coeff = Vector3.zero;
        protected Vector3 _dir = Vector3.zero;
        protected float _dist = 0;

        protected float _speed, _acc = 0;

        protected bool _isPlaying = false;

        public TrailFxBehaviour() { }

        public override void Initialize () {
            _trailRenderer = GetComponent<TrailRenderer> ();
            // The trail ends itself when Update reaches the target.
            lifetime = -1;
        }

        public override void Reset () {
            _startingPos = GetSourcePosition ();
            // The offset is rotated by the source actor's orientation, so it turns with the
            // source.
            _startingPos += sourceAgent.actor.orientation * _sourceOffset;
            _dir = new Vector3 (targetedAgent.actor.position.x - _startingPos.x, 0, targetedAgent.actor.position.z - _startingPos.z);
            _dist = _dir.magnitude;
            _dir = Vector3.Normalize (_dir);
            // Speed is in horizontal units per second and is looked up by distance; a distance of
            // 10 at speed 5 takes 2 seconds.
            _speed = _speedCurve.Evaluate (_dist);

            // Initialize the matrix for the Ax + By + Cz = D
            Matrix4x4 matrix = Matrix4x4.identity;
            matrix.SetRow (0, new Vector4 (0, 0, 1, 0));
            matrix.SetRow (1, new Vector4 (_dist * _dist, _dist, 1, 0));
            matrix.SetRow (2, new Vector4 (_dist * 0.5f * (_dist * 0.5f), _dist * 0.5f, 1, 0));

            // Compute the quadratic equation for the Ax + By + Cz = D
            float aPoint = _startingPos.y;
            float cPoint = targetedAgent.actor.position.y + _targetYOffset;
            float bPoint = (aPoint + cPoint) * 0.5f + _heightCurve.Evaluate (_dist);
            // The rows give y at x = 0, d and d/2, and the result (a, b, c) defines y = ax² + bx +
            // c. Example: d = 4 with start 1, end 1 and height curve 2 gives a midpoint of 3 and
            // coefficients (-0.5, 2, 1).
            _coeff = matrix.inverse.MultiplyVector (new Vector3 (aPoint, cPoint, bPoint));

            _acc = 0;
            transform.position = _startingPos;
            transform.localRotation = Quaternion.FromToRotation (Vector3.forward, _dir);
            // Clearing after the move drops the streak from the previous position.
            _trailRenderer.Clear ();

            _isPlaying = true;
        }

        protected virtual Vector3 GetSourcePosition() { return sourceAgent.actor.position; }

        private void Update() {
            if (_isPlaying) {
                Vector3 pos = _startingPos + _dir * _acc;
                pos.y = _coeff.x * _acc * _acc + _coeff.y * _acc + _coeff.z; // Parabol
                transform.position = pos;

                // End
                if (_acc >= _dist) {
                    _isPlaying = false;
                    _ended.Execute (fxType);
                    Stop ();
                }

                _acc += _speed * Time.deltaTime;
            }
        }

        public override void Pause() {
            _isPlaying = false;
        }

        public override void Resume() {
            _isPlaying = true;
        }
    }
}
