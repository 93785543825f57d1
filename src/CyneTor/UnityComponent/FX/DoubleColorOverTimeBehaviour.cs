/*
 * Drives two shader fade values, each with its own curve and a lifetime drawn from a range on each
 * Initialize, and stretches the shared lifetime to cover the longer one.
 */
namespace CyneTor.UnityComponent.FX
{
    using UnityEngine;
    
    using Model = CyneTor.Model;

    public class DoubleColorOverTimeBehaviour : AbstractOverTimeBehaviour {
        
        [SerializeField]
        private AnimationCurve  _color0Curve        = new AnimationCurve();
        [Tooltip("Actual lifetime is computed by: Max(lifetime, colorLifetime)")][SerializeField]
        private Vector2         _color0LifetimeRange = Vector2.one;

        [SerializeField]
        private AnimationCurve  _color1Curve        = new AnimationCurve();
        [Tooltip("Actual lifetime is computed by: Max(lifetime, colorLifetime)")][SerializeField]
        private Vector2         _color1LifetimeRange = Vector2.one;

        private float           _color0Lifetime     = 1.0f;
        private float           _color1Lifetime     = 1.0f;

        protected override void Initialize () {

            // Equal range ends use x directly; otherwise a random float between them is picked on
            // every Initialize, so each Reset can differ.
            _color0Lifetime     = Mathf.Approximately(_color0LifetimeRange.x, _color0LifetimeRange.y) 
                                ?   _color0LifetimeRange.x : UnityEngine.Random.Range(_color0LifetimeRange.x, _color0LifetimeRange.y);

            _color1Lifetime     = Mathf.Approximately(_color1LifetimeRange.x, _color1LifetimeRange.y) 
                                ?   _color1LifetimeRange.x : UnityEngine.Random.Range(_color1LifetimeRange.x, _color1LifetimeRange.y);

            // For example, lifetime 1 with picks of 1.6 and 1.0 becomes 1.6; since lifetime itself
            // is overwritten, later Initialize calls never lower it.
            lifetime            = Mathf.Max(lifetime, Mathf.Max(_color0Lifetime, _color1Lifetime));
        }

        protected override void InternalUpdate () {

            _renderer.GetPropertyBlock(_propertyBlock);
            // Each curve is normalized by its own lifetime, so the shorter one passes t = 1 before
            // the effect ends.
            _propertyBlock.SetFloat(Model.ShaderModel.color0FadingValueParam, _color0Curve.Evaluate( _elapsedTime / (_color0Lifetime + Mathf.Epsilon))); 
            _propertyBlock.SetFloat(Model.ShaderModel.color1FadingValueParam, _color1Curve.Evaluate( _elapsedTime / (_color1Lifetime + Mathf.Epsilon)));
            _renderer.SetPropertyBlock(_propertyBlock);
        }
    }
}
