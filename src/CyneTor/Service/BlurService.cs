/*
 * Turns on the BlurBackgroundView component of the camera that CameraModel reports as active.
 * CameraModel is fetched again on use if Start left it null. Nothing happens when there is no
 * active camera or the camera lacks that component.
 */
using Valmetec.Service;

using ValmetecHistory.Model;

using CyneTor.Model;
using CyneTor.UnityComponent;
using CyneTor.View;

using UnityEngine;

namespace CyneTor.Service
{
	public class BlurService : AbstractService
	{
		private ApplicationStateHistoryModel _applicationStateHistoryModel;
		private BackgroundModel _backgroundModel;
		private CameraModel _cameraModel;

		public override void Start()
		{
			updateMode = ServiceUpdateMode.NONE;

			_applicationStateHistoryModel = GetModel<ApplicationStateHistoryModel>();
			_backgroundModel = GetModel<BackgroundModel>();
			_cameraModel = GetModel<CameraModel>();
		}

		public override void Destroy()
		{
		}

		public override void Update()
		{
		}

		public void BlurScreenshot()
		{
			if (_cameraModel == null)
			{
				_cameraModel = GetModel<CameraModel>();
			}

			Camera gameCameraGO = _cameraModel.GetActiveCamera();
			BlurBackgroundView view = gameCameraGO != null ? gameCameraGO.GetComponent<BlurBackgroundView>() : null;

			if (view != null)
			{
				view.active = true;
			}
		}

		public void CaptureAndBlurScreenshot()
		{
		}
	}
}
