/*
 * Asks the blur service for a blurred screenshot one frame after the application enters the HUB
 * state. If the component is disabled at that moment, it sets a pending flag, and OnEnable starts
 * the capture later. The state binding is made in Initialize and removed in OnDestroy.
 */
namespace CyneTor.View
{
	using System.Collections;

	using Valmetec.View;

	using ValmetecHistory.Model;
	
	using CyneTor.Service;
    using UnityEngine;
    using CyneTor.Type.Enum;

    [RequireComponent(typeof(Camera))]
    public class BlurHUBBackgroundView : AbstractView
    {
        private BlurService _blurService;
        private ApplicationStateHistoryModel _applicationStateHistoryModel;
        
        private bool _capture;

        public BlurHUBBackgroundView() { }

        public override void Initialize()
        {
            _blurService = GetService<BlurService>();
            _applicationStateHistoryModel = GetModel<ApplicationStateHistoryModel>();
            _applicationStateHistoryModel.applicationStateChanged.Bind(OnApplicationStateChanged);
            // Applies the current state at once, so a view created while already in the HUB still
            // captures.
            OnApplicationStateChanged(_applicationStateHistoryModel.currentStateId);
        }

        private void OnDestroy()
        {
            if(_applicationStateHistoryModel != null && _applicationStateHistoryModel.applicationStateChanged.HasCallback(OnApplicationStateChanged))
            {
                _applicationStateHistoryModel.applicationStateChanged.Unbind(OnApplicationStateChanged);
            }
        }

        private void OnEnable()
        {
            if(_capture)
            {
                StartCoroutine(LateCapture());
            }
        }

        private void OnApplicationStateChanged(int state)
        {
            if(state == (int)ApplicationStateEnum.HUB)
            {
                // Unity cannot start coroutines on an inactive object, so the capture is deferred
                // through _capture until OnEnable.
                if(isActiveAndEnabled)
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
            // Waits one frame before capturing.
            yield return null;

            _blurService.BlurScreenshot();
            // Clears any pending request, so a later OnEnable does not capture again.
            _capture = false;
        }
    }
}
