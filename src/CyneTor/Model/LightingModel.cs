/*
 * Stores render settings and light probes per ApplicationStateEnum value and exposes a signal that
 * carries a RenderSettings object. Both maps start empty and are public fields filled elsewhere.
 * Nothing in this class raises the signal, so whoever calls currentRenderSettingsChanged decides
 * when listeners hear of a change.
 */
using Fentanor;
using Valmetec.Model;
using Valmetec.Type;
using Signal;
using CyneTor.Type;
using CyneTor.Type.Enum;
using CyneTor.Type.Rendering;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using RenderSettings = CyneTor.Type.Rendering.RenderSettings;

namespace CyneTor.Model
{
    public class LightingModel : AbstractStateModel
    {
        private Signal<RenderSettings> _currentRenderSettingsChanged = new Signal<RenderSettings>();
        public Dictionary<ApplicationStateEnum, RenderSettings> applicationStateToRenderSettings = new Dictionary<ApplicationStateEnum, RenderSettings>();
        public Dictionary<ApplicationStateEnum, LightProbes> applicationStateToLightProbes = new Dictionary<ApplicationStateEnum, LightProbes>();

        public Signal<RenderSettings> currentRenderSettingsChanged {
            get { return _currentRenderSettingsChanged; }
        }
    }
}
