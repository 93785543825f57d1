/*
 * Spins the object in local space from a starting Euler rotation, adding a curve-scaled rotation
 * each frame.
 */
namespace CyneTor.UnityComponent.FX
{
    using UnityEngine;

    public class RotateOverTimeBehaviour : AbstractOverTimeBehaviour {

        [SerializeField] public Vector3         startingRotation    = Vector3.zero;
        [SerializeField]        private Vector3         _rotationAxis       = Vector3.zero;
        [SerializeField]        private AnimationCurve  _rotationSpeedCurve = new AnimationCurve();
        [SerializeField]        private float           _rotationSpeedMax   = 1.0f;

        protected override void Initialize () {
            transform.localRotation = Quaternion.Euler(startingRotation);
        }

        protected override void InternalUpdate () {
            // The increment is per frame and stacks on the current rotation: axis (0,1,0), max 90
            // and curve 0.5 turn the object 45 degrees about y every frame.
            transform.localRotation *= Quaternion.Euler ( _rotationAxis *  
                                                         _rotationSpeedMax *
                                                         _rotationSpeedCurve.Evaluate(_elapsedTime / (lifetime + Mathf.Epsilon)));
        }
    }
}
