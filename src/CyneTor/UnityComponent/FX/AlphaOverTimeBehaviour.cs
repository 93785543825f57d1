/*
 * Fades a shader alpha value along a curve over the effect's lifetime, starting from a fixed alpha
 * until the delay ends.
 */
namespace CyneTor.UnityComponent.FX
{
    using UnityEngine;
    
    using Model = CyneTor.Model;

    public class AlphaOverTimeBehaviour : AbstractOverTimeBehaviour {

        [SerializeField]
        private float           _startingAlpha  = 0.0f;

        [SerializeField]
        private AnimationCurve  _alphaCurve     = new AnimationCurve();

        protected override void Initialize () {

            _renderer.GetPropertyBlock(_propertyBlock);
            _propertyBlock.SetFloat(Model.ShaderModel.alphaValueParam, _startingAlpha);
            _renderer.SetPropertyBlock(_propertyBlock);
        }

        protected override void InternalUpdate () {

            _renderer.GetPropertyBlock(_propertyBlock);
            // Time is normalized by lifetime, and Epsilon keeps a zero lifetime from dividing by
            // zero; 0.5 s into a 2 s lifetime gives 0.25.
            _propertyBlock.SetFloat(Model.ShaderModel.alphaValueParam, _alphaCurve.Evaluate( _elapsedTime / (lifetime + Mathf.Epsilon))); 
            _renderer.SetPropertyBlock(_propertyBlock);
        }
    }
}
