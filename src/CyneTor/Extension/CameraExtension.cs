/*
 * Binds the camera model and two controllers, one on REGISTER_CAMERA and one on ACTIVATE_CAMERA.
 * It binds no services and enqueues no start events.
 */
using RenleTia;

using CyneTor.Controller;
using CyneTor.Event;

using CyneTor.Model;

namespace CyneTor.Extension
{

	public class CameraExtension : AbstractContextExtension
	{

        public override void BindExtensionControllers()
        {
			BindController<RegisterCameraController>( CameraEvent.REGISTER_CAMERA );
			BindController<ActivateCameraController>( CameraEvent.ACTIVATE_CAMERA );
		}

        public override void BindExtensionModels()
        {
			BindModel<CameraModel>();
		}

        public override void BindExtensionServices()
        {
        }

    }

}
