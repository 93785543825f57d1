/*
 * Applies a colored vignette to this camera's image through a shader material, but only while this
 * camera is the active one. Color and power come from the lighting model's settings for the
 * current application state. On cameras with neither HubCameraView nor SoldierSheetCameraView, the
 * entered arena's settings then override them.
 */
using RenleTia;
using Valmetec.View;
using ValmetecHistory.Model;
using CyneTor.Model;
using CyneTor.Type;
using CyneTor.Type.Enum;
using UnityEngine;

namespace CyneTor.View {

    [RequireComponent(typeof(Camera))]
    public class VignettePostEffectView : AbstractView {

        [SerializeField]
        private Shader _shader;

        private ApplicationStateHistoryModel _applicationStateHistoryModel;
        private ArenaModel _arenaModel;
        private CameraModel _cameraModel;
        private LightingModel _lightingModel;

        [SerializeField]
        private Color _color = Color.black;

        private Camera _camera;
        private Material _material;
        private bool _enabled;

        /// <summary>
        /// Range limits only inspector edits; values taken from the lighting model or an arena are
        /// copied in unchecked.
        /// </summary>
        [Range(0.0f, 6f)]
        [SerializeField]
        private float _vignettePower = 1f;

        public override void Initialize() {
            _camera = GetComponent<Camera>();

            _applicationStateHistoryModel = AbstractContextAccessor.GetModel<ApplicationStateHistoryModel>(this);
            _arenaModel = WaitModel<ArenaModel>();

            _cameraModel = AbstractContextAccessor.GetModel<CameraModel>(this);
            _lightingModel = WaitModel<LightingModel>();

            _applicationStateHistoryModel.applicationStateChanged.Bind(OnApplicationStateChanged);
            // Each handler is also called once directly, so the current state and camera apply
            // without waiting for a change event.
            OnApplicationStateChanged(_applicationStateHistoryModel.currentStateId);

            _cameraModel.cameraChanged.Bind(OnCameraChanged);
            OnCameraChanged(_cameraModel.GetActiveCamera());
        }

        public override void InitializationComplete() {
            HubCameraView hubCameraView = GetComponent<HubCameraView>();
            SoldierSheetCameraView soldierSheetCameraView = GetComponent<SoldierSheetCameraView>();

            // Hub and soldier-sheet cameras keep only the application-state settings.
            if(hubCameraView == null && soldierSheetCameraView == null) {
                _arenaModel.currentArenaEntered.Bind(OnArenaEntered);
                OnArenaEntered(_arenaModel.currentArena);
            }
        }

        public void OnDestroy() {
            if(_applicationStateHistoryModel != null && _applicationStateHistoryModel.applicationStateChanged.HasCallback(OnApplicationStateChanged)) {
                _applicationStateHistoryModel.applicationStateChanged.Unbind(OnApplicationStateChanged);
            }

            if(_arenaModel != null && _arenaModel.currentArenaEntered.HasCallback(OnArenaEntered)) {
                _arenaModel.currentArenaEntered.Unbind(OnArenaEntered);
            }
            
            if (_cameraModel != null && _cameraModel.cameraChanged.HasCallback(OnCameraChanged)) {
                _cameraModel.cameraChanged.Unbind(OnCameraChanged);
            }
        }

        private void OnApplicationStateChanged(int state) {
            ApplicationStateEnum applicationState = (ApplicationStateEnum)state;

            // A state with no entry keeps the previous color and power.
            if(_lightingModel.applicationStateToRenderSettings.ContainsKey(applicationState)) {
                _color = _lightingModel.applicationStateToRenderSettings[applicationState].vignetteColor;
                _vignettePower = _lightingModel.applicationStateToRenderSettings[applicationState].vignettePower;
            }
        }

        private void OnArenaEntered(ArenaConfig arena) {
            // A null arena, or one without settings, keeps the current values.
            if(arena != null && arena.settings != null) {
                _color = arena.settings.vignetteColor;
                _vignettePower = arena.settings.vignettePower;
            }
        }

        private void OnCameraChanged(Camera camera) {
            // When another camera is active, rendering falls back to a plain copy.
            _enabled = camera == _camera;
        }

        private void OnDisable() {
            if(_material != null) {
                // CheckResources creates the material again on the next render after a disable.
                DestroyImmediate(_material);
            }
        }

        private bool CheckResources() {
            // The material is created lazily, only from a shader that is set and supported.
            // DontSave keeps it out of saved scenes.
            if(_material == null && _shader != null && _shader.isSupported) {
                _material = new Material(_shader);
                _material.hideFlags = HideFlags.DontSave;
            }

            return _material != null;
        }

        private void OnRenderImage(RenderTexture source, RenderTexture destination) {
            // Unity calls this after the camera renders. When the view is disabled or has no
            // usable material, the image passes through unchanged.
            if(!_enabled || !CheckResources()) {
                Graphics.Blit(source, destination);
                return;
            }

            _material.SetColor(ShaderModel.color, _color);
            _material.SetFloat(ShaderModel.VIGNETTE_POWER, _vignettePower);
            Graphics.Blit(source, destination, _material);
        }
    }
}
