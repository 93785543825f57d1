/*
 * Forwards a camera activation request: Execute reads the camera enum from the triggering
 * CameraEvent and passes it to the camera model cached in CreationComplete.
 */
using RenleTia;
using Valmetec.Controller;
using CyneTor.Event;
using CyneTor.Model;

namespace CyneTor.Controller
{
	public class ActivateCameraController : AbstractController
	{
		private CameraModel _cameraModel;

		public ActivateCameraController() : base() { }

		public override void CreationComplete()
		{
			_cameraModel = this.GetModel<CameraModel>();
		}

		public override void Execute()
		{
			_cameraModel.ActivateCamera(
				this.GetEvent<CameraEvent>().cameraEnum);
		}

		public override void Reset() { }
	}
}
