/*
 * Registers a camera object with the camera model under its enum key, both taken from the
 * CameraRegisterEvent; the same enum type is what ActivateCameraController passes when activating.
 */
using RenleTia;
using Valmetec.Controller;
using CyneTor.Event;
using CyneTor.Model;

namespace CyneTor.Controller
{
	public class RegisterCameraController : AbstractController
	{
		private CameraModel _cameraModel;

		public RegisterCameraController() : base() { }

		public override void CreationComplete()
		{
			_cameraModel = this.GetModel<CameraModel>();
		}

		public override void Execute()
		{
			CameraRegisterEvent cameraEvent = this.GetEvent<CameraRegisterEvent>();
			_cameraModel.RegisterCamera(cameraEvent.cameraEnum, cameraEvent.camera);
		}

		public override void Reset() { }
	}
}
