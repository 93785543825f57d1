/*
 * Drives a shader-based impact effect on the attached renderer through a MaterialPropertyBlock, so
 * per-object values are set without altering the shared material. Reset must run first: it caches
 * the renderer, the block and the shader property IDs, then rolls a random impact position, scale
 * and angle and zeroes the clock. SetActive pushes every parameter and toggles the renderer, while
 * UpdateImpact advances the clock on each call and pushes only the time and direction values.
 * Callers write elapsedTime, camBulletDot, size and frames directly.
 */
using UnityEngine;

namespace CyneTor.Type.FX
{
    [RequireComponent(typeof(Renderer))]
    public class ImpactFx : MonoBehaviour
    {
        private static readonly string TIME_SHADERPARAM = "_MyTime";
        private static readonly string IMPACT_SHADERPARAM = "_Impact";
        private static readonly string IMPACT_FRAMES_SHADERPARAM = "_ImpactFrames";
        private static readonly string CAM_BULLET_DOT_SHADERPARAM = "_Dir";
    
        [HideInInspector]
        public float    elapsedTime = 0f;

        [HideInInspector]
        public float    camBulletDot = 0f;

        [HideInInspector]
        public Vector2  size = Vector2.zero;
        [SerializeField]
        public Vector4  frames = Vector4.zero;

        private Renderer                _impactFxRenderer = null;
        private MaterialPropertyBlock   _propertyBlock = null;

        private int                     _timeShaderParamId = -1;
        private int                     _impactShaderParamId = -1;         
        private int                     _impactFramesShaderParamId = -1;         
        private int                     _camBulletDotShaderParamId = -1;         

        private Vector4                 _impactParams = Vector4.zero;

        /// <summary>
        /// Caching happens only on the first call; later calls just reroll the impact values and
        /// restart the clock. size must be set beforehand, since it bounds the roll.
        /// </summary>
        public void Reset ()
        {
            if (_impactFxRenderer == null)
            {
                _impactFxRenderer = GetComponent<Renderer>();
            }

            if (_propertyBlock == null)
            {
                _propertyBlock = new MaterialPropertyBlock();
                _impactFxRenderer.GetPropertyBlock(_propertyBlock);

                _timeShaderParamId = Shader.PropertyToID(TIME_SHADERPARAM);
                _impactShaderParamId = Shader.PropertyToID(IMPACT_SHADERPARAM);
                _impactFramesShaderParamId = Shader.PropertyToID(IMPACT_FRAMES_SHADERPARAM);
                _camBulletDotShaderParamId = Shader.PropertyToID(CAM_BULLET_DOT_SHADERPARAM);               
            }

            // Example: size (2, 1) gives x in [-1, 1] and y in [0, 0.5]; z falls in [0.5, 1] and w
            // in [0, 360].
            _impactParams.x = Random.Range(-size.x * .5f, size.x * .5f);
            _impactParams.y = Random.Range(0, size.y * .5f);
            _impactParams.z = Random.Range(.5f, 1f);
            _impactParams.w = Random.Range(0, 360f);
            elapsedTime = 0;
        }

        public void SetActive (bool active)
        {
            // Reading the block first keeps any other values the renderer already carries when the
            // block is written back.
            _impactFxRenderer.GetPropertyBlock(_propertyBlock);

            _propertyBlock.SetVector(_impactFramesShaderParamId, frames);
            _propertyBlock.SetVector(_impactShaderParamId, _impactParams);
            _propertyBlock.SetFloat(_timeShaderParamId, elapsedTime);
            _propertyBlock.SetFloat(_camBulletDotShaderParamId, camBulletDot);
            _impactFxRenderer.SetPropertyBlock(_propertyBlock);
            _impactFxRenderer.enabled = active;
        }

        /// <summary>
        /// Frames and the impact values are not re-sent here, so they keep whatever SetActive last
        /// pushed.
        /// </summary>
        public void UpdateImpact (float deltatime)
        {
            elapsedTime += deltatime;

            _impactFxRenderer.GetPropertyBlock(_propertyBlock);

            _propertyBlock.SetFloat(_timeShaderParamId, elapsedTime);
            _propertyBlock.SetFloat(_camBulletDotShaderParamId, camBulletDot);

            _impactFxRenderer.SetPropertyBlock(_propertyBlock);
        }
    }
}
