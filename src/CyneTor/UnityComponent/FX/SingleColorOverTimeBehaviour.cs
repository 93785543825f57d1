/*
 * Fades one shader color value along a curve whose duration is drawn from a range on each
 * Initialize, extending the effect's lifetime when the drawn duration is longer.
 */
namespace CyneTor.UnityComponent.FX
{
    using UnityEngine;
    using Model = CyneTor.Model;

    public class SingleColorOverTimeBehaviour : AbstractOverTimeBehaviour {

        [SerializeField]
        private AnimationCurve  _colorCurve         = new AnimationCurve();
        [Tooltip("Actual lifetime is computed by: Max(lifetime, colorLifetime)")][SerializeField]
        private Vector2         _colorLifetimeRange = Vector2.one;

        private float           _colorLifetime      = 1.0f;

        protected override void Initialize () {

            // Equal range ends use x; otherwise Random.Range picks a float between them.
            _colorLifetime      = Mathf.Approximately(_colorLifetimeRange.x, _colorLifetimeRange.y) 
                                ?   _colorLifetimeRange.x : UnityEngine.Random.Range(_colorLifetimeRange.x, _colorLifetimeRange.y);

            // Lifetime 1 with a pick of 1.4 becomes 1.4; it never shrinks on later calls.
            lifetime            = Mathf.Max(lifetime, _colorLifetime);
        }

        protected override void InternalUpdate () {

            _renderer.GetPropertyBlock(_propertyBlock);
            _propertyBlock.SetFloat(Model.ShaderModel.color0FadingValueParam, _colorCurve.Evaluate( _elapsedTime / (_colorLifetime + Mathf.Epsilon))); 
            _renderer.SetPropertyBlock(_propertyBlock);
        }
    }
}
