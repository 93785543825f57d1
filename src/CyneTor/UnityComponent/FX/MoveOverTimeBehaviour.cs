/*
 * Slides the object in local space from a start position toward start plus offset along a curve.
 */
namespace CyneTor.UnityComponent.FX
{
    using UnityEngine;


    public class MoveOverTimeBehaviour : AbstractOverTimeBehaviour {

        [SerializeField]
        private Vector3         _startingPosition   = Vector3.zero;

        [SerializeField]
        private Vector3         _offset             = Vector3.zero;

        [SerializeField, Space]
        private AnimationCurve  _speedCurve         = new AnimationCurve();

        protected override void Initialize () {
            transform.localPosition = _startingPosition;
        }

        protected override void InternalUpdate () {
            // The curve is sampled at elapsed seconds, not normalized time; Lerp clamps its value
            // to 0..1, so offset (0,2,0) at 0.5 gives y = 1.
            transform.localPosition = Vector3.Lerp(_startingPosition, _startingPosition + _offset, _speedCurve.Evaluate(_elapsedTime));
        }
    }
}
