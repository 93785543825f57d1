/*
 * Applies per-state render settings when the application state changes. The ApplicationStateEvent
 * id is cast to ApplicationStateEnum, and if LightingModel holds a RenderSettings for it, Unity's
 * global RenderSettings take its ambient color, realtime shadow color, fog flag, fog distances and
 * fog color.
 */
using ZalroZa;
using UnityEngine;
using UnityEngine.Rendering;
using ValmetecHistory.Event;
using CyneTor.Event;
using CyneTor.Helper;
using RenleTia;
using Valmetec.Controller;
using Valmetec.Model;
using Valmetec.Network;
using CyneTor.Type.Rendering;
using CyneTor.Model;
using CyneTor.Type.Enum;

namespace CyneTor.Controller
{
    public class UpdateRenderSettingsController : AbstractController
    {
        LightingModel _lightingModel;

        public UpdateRenderSettingsController()
        {

        }

        public override void CreationComplete()
        {
            _lightingModel = GetModel<LightingModel>();
        }

        public override void Reset()
        {

        }

        public override void Execute()
        {
            ApplicationStateEnum stateEnum = (ApplicationStateEnum) GetEvent<ApplicationStateEvent>().stateId;

            if (_lightingModel.applicationStateToRenderSettings.ContainsKey(stateEnum)) {
                CyneTor.Type.Rendering.RenderSettings renderSettings = _lightingModel.applicationStateToRenderSettings[stateEnum];
                // Flat ambient mode, linear fog and non-directional lightmaps are set here for
                // every state that has an entry; only the colors, fog on/off and fog distances
                // come from the stored settings.
                UnityEngine.RenderSettings.ambientMode = AmbientMode.Flat;
                UnityEngine.RenderSettings.ambientLight = renderSettings.ambientColor;
                UnityEngine.RenderSettings.subtractiveShadowColor = renderSettings.realtimeShadowColor;
                UnityEngine.RenderSettings.fog = renderSettings.fogEnabled;
                UnityEngine.RenderSettings.fogMode = FogMode.Linear;
                // Linear fog uses these two distances: it starts at the start distance and reaches
                // full density at the end distance.
                UnityEngine.RenderSettings.fogStartDistance = renderSettings.fogStartDistance;
                UnityEngine.RenderSettings.fogEndDistance = renderSettings.fogEndDistance;
                UnityEngine.RenderSettings.fogColor = renderSettings.fogColor;
                LightmapSettings.lightmapsMode = LightmapsMode.NonDirectional;
            }
        }
    }
}
