/*
 * Camera image effect that takes a blurred capture of one frame on request. While the active flag
 * is set, the next rendered frame is scaled down by _divider and run through blur passes 1, 2 and
 * 3 of the material. The result is read back into a Texture2D and dispatched as a
 * BackgroundEvent.ADD tagged with the current application state. The flag is then cleared, so each
 * request yields one capture. Without a request, or without a usable material, the frame is copied
 * through unchanged.
 */
namespace CyneTor.View
{
    using Valmetec.View;
    using ValmetecHistory.Model;
    using CyneTor.Enum;
    using CyneTor.Event;
    using CyneTor.Model;
    using UnityEngine;

    [RequireComponent(typeof(Camera))]
    public class BlurBackgroundView : AbstractView
    {
        [SerializeField]
        private Shader _fastBlurShader;
        private Material _fastBlurMaterial;
        [SerializeField] [Range(0.25f, 5.5f)]
        private float _blurSize = 3.0f;
        [SerializeField]
        private int _divider = 32;
        
        [HideInInspector]
        public bool active;
        
        private ApplicationStateHistoryModel _applicationStateHistoryModel;
        
        public BlurBackgroundView() { }
        
        public override void Initialize()
        {
            _applicationStateHistoryModel = GetModel<ApplicationStateHistoryModel>();
        }

        /// <summary>
        /// Reports whether a blur material exists. When the shader is assigned and supported, a new
        /// hidden, unsaved material is built on each call.
        /// </summary>
        private bool CheckResources()
        {
            if(_fastBlurShader != null && _fastBlurShader.isSupported)
            {
                _fastBlurMaterial = new Material(_fastBlurShader);
                _fastBlurMaterial.hideFlags = HideFlags.HideAndDontSave;
            }
            return _fastBlurMaterial != null;
        }

        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            if(active && CheckResources())
            {
                int width = source.width / _divider;
                int height = source.height / _divider;
                _fastBlurMaterial.SetFloat(ShaderModel.BLUR_SIZE, _blurSize);

                RenderTexture buffer1 = RenderTexture.GetTemporary(width, height, 0, source.format);
                buffer1.filterMode = FilterMode.Bilinear;
                Graphics.Blit(source, buffer1, _fastBlurMaterial, 1);

                RenderTexture buffer2 = RenderTexture.GetTemporary(width, height, 0, source.format);
                buffer2.filterMode = FilterMode.Bilinear;
                Graphics.Blit(buffer1, buffer2, _fastBlurMaterial, 2);
                buffer1.DiscardContents();
                RenderTexture.ReleaseTemporary(buffer1);
                // The buffers alternate: each pass writes into a fresh temporary, and the previous
                // one is released.
                buffer1 = buffer2;
                buffer2 = RenderTexture.GetTemporary(width, height, 0, source.format);
                buffer2.filterMode = FilterMode.Bilinear;
                Graphics.Blit(buffer1, buffer2, _fastBlurMaterial, 3);
                buffer1.DiscardContents();
                RenderTexture.ReleaseTemporary(buffer1);
                buffer1 = buffer2;
                // ReadPixels copies from the active render texture, so the last blur result must
                // be made active first.
                RenderTexture.active = buffer1;


                // RGB24 without mipmaps, so the capture keeps no alpha channel.
                Texture2D tex = new Texture2D(buffer1.width, buffer1.height, TextureFormat.RGB24, false);
                tex.wrapMode = TextureWrapMode.Clamp;
                tex.ReadPixels(new Rect(0, 0, buffer1.width, buffer1.height), 0, 0);
                tex.Apply();
                // The active target is reset once the pixels are read.
                RenderTexture.active = null;

                buffer1.DiscardContents();
                RenderTexture.ReleaseTemporary(buffer1);
                Dispatcher.Dispatch(new BackgroundEvent(BackgroundEvent.ADD, (Type.Enum.ApplicationStateEnum) _applicationStateHistoryModel.currentStateId, tex));

                // Cleared here, so the following frames take the plain copy path until another
                // capture is requested.
                active = false;
            }
            else
            {
                Graphics.Blit(source, destination);
            }
        }
    }
}
