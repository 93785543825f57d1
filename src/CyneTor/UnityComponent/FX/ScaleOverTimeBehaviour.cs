/*
 * Scales the object along a curve over its lifetime, only on the axes enabled in _XYZ.
 */
namespace CyneTor.UnityComponent.FX
{
    using UnityEngine;

    public class ScaleOverTimeBehaviour : AbstractOverTimeBehaviour {

        [SerializeField]
        private Vector3         _startingScale      = Vector3.zero;

        [SerializeField]
        private AnimationCurve  _scalingCurve       = new AnimationCurve();

        [SerializeField]
        private float           _scaleMax           = 1.0f;

        /// <summary>
        /// Needs at least three entries, read as x, y and z.
        /// </summary>
        [SerializeField]
        private bool[]          _XYZ                = {true, true, true};

        [HideInInspector] public Vector3         scale               = Vector3.one;
        
        protected override void Initialize () {
            transform.localScale = _startingScale;
        }

        protected override void InternalUpdate () {

            float scaleAmount = _scaleMax * _scalingCurve.Evaluate( _elapsedTime / (lifetime + Mathf.Epsilon));

            // Disabled axes keep their previous value in scale, which starts at 1 rather than
            // _startingScale; max 3, curve 0.5 and {true,false,true} give (1.5,1,1.5).
            if ( _XYZ[0] ) scale.x = scaleAmount;
            if ( _XYZ[1] ) scale.y = scaleAmount;
            if ( _XYZ[2] ) scale.z = scaleAmount;

            transform.localScale = scale;
        }
    }
}
