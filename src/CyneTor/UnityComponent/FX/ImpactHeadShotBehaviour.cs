/*
 * Draws a head-shot impact decal whose shader reads a random offset, a fixed height, a random
 * rotation and the live scale from a material property block. Initialize stretches the lifetime to
 * cover the longer of the scale and colour tweens. Update copies the current scale into the shader
 * every frame, and Reset sets up the per-hit values.
 */
using CyneTor.Model;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public class ImpactHeadShotBehaviour : AbstractInGameFxBehaviour
    {
        private static readonly Vector2 SIZE = new Vector2(1f, 2f);

        [SerializeField]
        private Renderer _impactRenderer;

        [SerializeField]
        private ScaleOverTimeBehaviour _scaleOverTimeBehaviour;

        [SerializeField]
        private SingleColorOverTimeBehaviour _singleColorOverTimeBehaviour;

        private MaterialPropertyBlock _propertyBlock;
        private Camera _mainCamera;
        private Vector4 _impactParams = Vector4.zero;

        public override void Initialize()
        {
            _mainCamera = Camera.main;
            _propertyBlock = new MaterialPropertyBlock();

            // The lifetime only ever grows here, to the largest of its own value and the lifetimes
            // of the two tweens.
            if (_scaleOverTimeBehaviour.lifetime > lifetime)
                lifetime = _scaleOverTimeBehaviour.lifetime;

            if (_singleColorOverTimeBehaviour.lifetime > lifetime)
                lifetime = _singleColorOverTimeBehaviour.lifetime;
        }

        public override void Reset()
        {
            base.Reset();

            // With SIZE = (1, 2), x lands between -0.1 and 0.1, y is 1.5, and w is a random
            // rotation in degrees. z starts at 0 and is then fed from the scale tween by Update.
            _impactParams.x = Random.Range(-SIZE.x * 0.1f, SIZE.x * 0.1f);
            _impactParams.y = SIZE.y * 0.75f;
            _impactParams.z = 0f;
            _impactParams.w = Random.Range(0f, 360f);

            InitShaderParams();
        }

        private void Update()
        {
            if (_scaleOverTimeBehaviour != null && _impactRenderer != null && _propertyBlock != null)
            {
                // The property block is read back from the renderer before the change, so other
                // values already set on it, such as the dot term from InitShaderParams, are kept.
                _impactParams.z = _scaleOverTimeBehaviour.scale.x;

                _impactRenderer.GetPropertyBlock(_propertyBlock);
                _propertyBlock.SetVector(ShaderModel.impactShaderParam, _impactParams);
                _impactRenderer.SetPropertyBlock(_propertyBlock);
            }
        }

        private void InitShaderParams()
        {
            if (_impactRenderer != null && _propertyBlock != null)
            {
                _impactRenderer.GetPropertyBlock(_propertyBlock);
                _propertyBlock.SetVector(ShaderModel.impactShaderParam, _impactParams);
                // This is the dot product of the camera's forward vector with the shot direction
                // from source to target. It approaches 1 when the shot travels away from the
                // camera and -1 when it comes toward it.
                _propertyBlock.SetFloat(ShaderModel.impactDotShaderParam, Vector3.Dot(_mainCamera.transform.forward, Vector3.Normalize(targetedAgent.actor.position - sourceAgent.actor.position)));
                _impactRenderer.SetPropertyBlock(_propertyBlock);
            }
        }

        public override void Pause()
        {
            _scaleOverTimeBehaviour.Pause();
            _singleColorOverTimeBehaviour.Pause();
        }

        public override void Resume()
        {
            _scaleOverTimeBehaviour.Resume();
            _singleColorOverTimeBehaviour.Resume();
        }
    }
}
