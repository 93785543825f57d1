/*
 * Swaps the scene's light probes when the application state changes. The state id from
 * ApplicationStateEvent is cast to ApplicationStateEnum; if LightingModel has probes for that
 * state, the current probes' baked data is cleared and LightmapSettings.lightProbes is replaced
 * with the stored set. States without an entry leave lighting untouched.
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
    public class UpdateLightProbesController : AbstractController
    {
        LightingModel _lightingModel;

        public UpdateLightProbesController()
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

            if (_lightingModel.applicationStateToLightProbes.ContainsKey(stateEnum)) {
                // Skipped when no probe set is assigned or it has no baked data.
                if (LightmapSettings.lightProbes != null && LightmapSettings.lightProbes.bakedProbes != null) {
                    var baked = LightmapSettings.lightProbes.bakedProbes;
                    int probesCount = LightmapSettings.lightProbes.count;
                    // Iterates up to the probe count, clearing each spherical-harmonics entry of
                    // the array read above.
                    for (var i = 0; i < probesCount;	i++) {
                        baked[i].Clear();
                    }
                }
                LightmapSettings.lightProbes = _lightingModel.applicationStateToLightProbes[stateEnum];
            }
        }
    }
}
