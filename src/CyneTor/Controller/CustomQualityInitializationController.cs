/*
 * Fills the device parameters with a fixed set in one step. Execute replaces the model's
 * dictionary with a single override-root entry holding an empty string, then marks the model ready
 * at once.
 */
using System.Collections.Generic;
using RenleTia;
using Valmetec.Controller;
using DeviceParams;
using Valmetec.Model;

namespace CyneTor.Controller
{
	public class CustomQualityInitializationController : AbstractController
	{
		private DeviceParamsModel _deviceParamsModel;

		public CustomQualityInitializationController() : base() { }

		public override void CreationComplete()
		{
			_deviceParamsModel = this.GetModel<DeviceParamsModel>();
		}

		public override void Reset() { }

		public override void Execute()
		{
			_deviceParamsModel.parameters = new Dictionary<string, string>()
			{
				{ "Fx_Library_Override_Root", string.Empty }
			};

			_deviceParamsModel.state = ModelState.READY;
		}
	}
}
