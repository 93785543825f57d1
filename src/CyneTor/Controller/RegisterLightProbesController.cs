/*
 * Keeps the light probes found in the scene for an application state, the first time that state is
 * registered. Later requests for the same state change nothing. Nothing is stored when the scene
 * has no probes or no baked probe data, so a later request can still register them.
 */
using Valmetec.Controller;
using RenleTia;
using Valmetec.Model;
using ValmetecHistory.Model;
using CyneTor.Event;
using CyneTor.Model;
using CyneTor.Type.Enum;
using UnityEngine;

namespace CyneTor.Controller
{
	public class RegisterLightProbesController : AbstractController
	{
		ApplicationStateHistoryModel _applicationStateHistoryModel;
		LightingModel _lightingModel;

		public RegisterLightProbesController() : base()
		{
		}

		public override void CreationComplete()
		{
			_applicationStateHistoryModel = this.GetModel<ApplicationStateHistoryModel>();
			_lightingModel = this.GetModel<LightingModel>();
		}

		public override void Reset()
		{
		}

		public override void Execute()
		{
			ApplicationStateEnum applicationState = GetEvent<RegisterLightProbesEvent>().applicationState;

			if (!_lightingModel.applicationStateToLightProbes.ContainsKey(applicationState))
			{
				if (LightmapSettings.lightProbes != null && LightmapSettings.lightProbes.bakedProbes != null)
				{
					// Stores the object LightmapSettings.lightProbes returns at this point, keyed
					// by the state from the event.
					_lightingModel.applicationStateToLightProbes.Add(applicationState, LightmapSettings.lightProbes);
				}
			}
		}
	}
}
