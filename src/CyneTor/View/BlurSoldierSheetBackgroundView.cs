/*
 * Captures a blurred screenshot through BlurService whenever the application state becomes either
 * customization state. The capture runs in a coroutine one frame after the change; if the
 * component is inactive then, _capture records the request and OnEnable starts the coroutine once
 * it is enabled again.
 */
using System.Collections;
using RenleTia;
using Valmetec.View;
using ValmetecHistory.Model;
using CyneTor.Service;
using CyneTor.Type.Enum;
using UnityEngine;

namespace CyneTor.View
{
	[RequireComponent(typeof(Camera))]
	public class BlurSoldierSheetBackgroundView : AbstractView
	{
		private BlurService _blurService;
		private ApplicationStateHistoryModel _applicationStateHistoryModel;
		/// <summary>
		/// Pending capture requested while inactive; cleared after a capture runs.
		/// </summary>
		private bool		_capture;

		/*
		===============================
		MCV
		===============================
		*/
		public override void Initialize()
		{
			_blurService					= GetService<BlurService>();
			
			_applicationStateHistoryModel	= GetModel<ApplicationStateHistoryModel>();
			_applicationStateHistoryModel.applicationStateChanged.Bind(OnApplicationStateChanged);
            OnApplicationStateChanged(_applicationStateHistoryModel.currentStateId);
		}
		
		private void OnDestroy()
		{
			if (_applicationStateHistoryModel != null)
			{
				if (_applicationStateHistoryModel.applicationStateChanged.HasCallback(OnApplicationStateChanged))
				{
					_applicationStateHistoryModel.applicationStateChanged.Unbind(OnApplicationStateChanged);
				}
			}
		}

		private void OnEnable()
		{
			if (_capture)
			{
				StartCoroutine(LateCapture());
			}
		}

		/*
		===============================
		CONTROLLER
		===============================
		*/
		private void OnApplicationStateChanged(int state)
		{
			if (state == (int)ApplicationStateEnum.CUSTOMIZATION ||
			    state == (int)ApplicationStateEnum.CUSTOMIZATION_V2)
			{
				if (isActiveAndEnabled)
				{
					StartCoroutine(LateCapture());
				}
				else
				{
					_capture = true;
				}
			}
		}

		private IEnumerator LateCapture()
		{
			// Resumes on the next frame, so the screenshot is taken one frame after the request.
			yield return null;
            
            _blurService.BlurScreenshot();

			_capture = false;
		}
	}
}
