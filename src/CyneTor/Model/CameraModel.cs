/*
 * Registers one camera per CameraEnum and switches between them, enabling only the chosen camera
 * and announcing it through cameraChanged.
 */
using System.Collections.Generic;
using Valmetec.Model;
using Signal;
using CyneTor.Enum;
using UnityEngine;

namespace CyneTor.Model
{
	public class CameraModel : IModel
	{
		private CameraEnum _activeCameraEnum;

		private Dictionary<CameraEnum, Camera> _cameraIdToCamera = new Dictionary<CameraEnum, Camera>();

		private Signal<Camera> _cameraChanged = new Signal<Camera>();

		public Signal<Camera> cameraChanged
		{
			get
			{
				return this._cameraChanged;
			}
		}

		/// <summary>
		/// Dictionary.Add throws if the same CameraEnum is registered twice.
		/// </summary>
		public void RegisterCamera(CameraEnum cameraEnum, Camera camera)
		{
			this._cameraIdToCamera.Add(cameraEnum, camera);
		}

		public Camera GetCamera(CameraEnum cameraEnum)
		{
			return this._cameraIdToCamera[cameraEnum];
		}

		/// <summary>
		/// Every registered camera is toggled first. If cameraEnum was never registered, all
		/// cameras end up disabled and the final lookup throws.
		/// </summary>
		public void ActivateCamera(CameraEnum cameraEnum)
		{
			foreach (KeyValuePair<CameraEnum, Camera> item in this._cameraIdToCamera)
			{
				item.Value.enabled = item.Key == cameraEnum;
			}
			this._activeCameraEnum = cameraEnum;
			this._cameraChanged.Execute(this._cameraIdToCamera[cameraEnum]);
		}

		public bool IsActiveCamera(CameraEnum cameraEnum)
		{
			return cameraEnum == this._activeCameraEnum;
		}

		public Camera GetActiveCamera()
		{
			// Returns null while the active enum value has no registered camera.
			return (!this._cameraIdToCamera.ContainsKey(this._activeCameraEnum)) ? null : this._cameraIdToCamera[this._activeCameraEnum];
		}

		public void Reset()
		{
		}

		public void Destroy()
		{
			this._cameraIdToCamera.Clear();
			this.cameraChanged.Dispose();
		}
	}
}
