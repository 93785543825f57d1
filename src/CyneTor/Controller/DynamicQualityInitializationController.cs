/*
 * Fetches device parameters through the device-params service. Execute starts the service with a
 * callback, and the model is marked ready only when that callback runs. The dictionary passed to
 * the callback is not read here.
 */
using System.Collections.Generic;
using RenleTia;
using Valmetec.Controller;
using Valmetec.Model;
using DeviceParams;

namespace CyneTor.Controller
{
	public class DynamicQualityInitializationController : AbstractController
	{
		private DeviceParamsModel _deviceParamsModel;
		private DeviceParamsService _deviceParamsService;

		public DynamicQualityInitializationController() : base() { }

		public override void CreationComplete()
		{
			_deviceParamsModel = this.GetModel<DeviceParamsModel>();
			_deviceParamsService = this.GetService<DeviceParamsService>();
		}

		public override void Reset() { }

		public override void Execute()
		{
			_deviceParamsService.Launch(OnDeviceParamsSuccess);
		}

		private void OnDeviceParamsSuccess(Dictionary<string, object> parameters)
		{
			_deviceParamsModel.state = ModelState.READY;
		}
	}
}
