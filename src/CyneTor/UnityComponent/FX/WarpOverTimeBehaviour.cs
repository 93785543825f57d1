/*
 * Scrolls a texture on the renderer by writing scale and offset into one shader vector, moving the
 * offsets each frame at curve-driven speeds.
 */
namespace CyneTor.UnityComponent.FX
{
    using UnityEngine;
    using Model = CyneTor.Model;

    public class WarpOverTimeBehaviour : AbstractOverTimeBehaviour {

        public enum WarpDirection {
            X_AXIS,
            Y_AXIS,
            /// <summary>
            /// X is an alias with the same value as X_AXIS.
            /// </summary>
            X = X_AXIS
        };

        [Space][SerializeField]
        public WarpDirection    warpDirection = WarpDirection.X_AXIS;

        [SerializeField] 
        public float            startingOffsetX      = 0.0f;
        [SerializeField] 
        public float            startingOffsetY      = 0.0f;
        [Space][SerializeField]
        public float            startingScaleX      = 1.0f;
        [SerializeField] 
        public AnimationCurve   xSpeedCurve       = new AnimationCurve();
        [SerializeField] 
        public float            xSpeedMax         = 1.0f;
        [Space][SerializeField]
        public float            startingScaleY      = 1.0f;
        [SerializeField] 
        public AnimationCurve   ySpeedCurve       = new AnimationCurve();
        [SerializeField] 
        public float            ySpeedMax         = 1.0f;

        [HideInInspector]
        public Vector4          param               = new Vector4(1.0f,1.0f,0.0f,0.0f);

        protected override void Initialize () {
            param.x = startingScaleX;
            param.y = startingScaleY;
            param.z = startingOffsetX;
            // All four components are rewritten, so each Reset restarts scrolling from the
            // starting offsets.
            param.w = startingOffsetY;

            _renderer.GetPropertyBlock(_propertyBlock);
            _propertyBlock.SetVector(Model.ShaderModel.mainTexParam, param);
            _renderer.SetPropertyBlock(_propertyBlock);
        }

        protected override void InternalUpdate () {
            // Offsets accumulate at a speed in units per second taken from the curve at elapsed
            // seconds, so xSpeedMax 2, curve 0.5 and a 0.1 s frame lower z by 0.1.
            param.z -= Time.deltaTime * ( xSpeedMax * xSpeedCurve.Evaluate(_elapsedTime));
            param.w -= Time.deltaTime * ( ySpeedMax * ySpeedCurve.Evaluate(_elapsedTime));

            _renderer.GetPropertyBlock(_propertyBlock);
            _propertyBlock.SetVector(Model.ShaderModel.mainTexParam, param);
            _renderer.SetPropertyBlock(_propertyBlock);
        }
    }
}
