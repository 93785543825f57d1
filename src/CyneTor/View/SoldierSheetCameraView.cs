/*
 * Registers the soldier UI camera and requests its activation when the application enters
 * SOLDIER_SHEET or SOLDIER_SHEET_ACTIVATE_POPUP. State listening starts at InitializationComplete,
 * which also applies the current state. On resume from pause, the camera renders once. OnDestroy
 * unbinds the state listener.
 */
using RenleTia;
using Valmetec.Event;
using Valmetec.View;
using ValmetecHistory.Model;
using CyneTor.Event;
using UnityEngine;
using CyneTor.Enum;
using CyneTor.Type.Enum;

namespace CyneTor.View
{
    public class SoldierSheetCameraView : AbstractView
    {
        #region Fields
        private ApplicationStateHistoryModel _applicationStateHistoryModel;
        private Camera _soldierUICamera;
        /// <summary>
        /// Last application state received; it is only read inside the handler.
        /// </summary>
        private ApplicationStateEnum _currentState;
        #endregion

        #region Public methods
        public override void Initialize()
        {
            _applicationStateHistoryModel = GetModel<ApplicationStateHistoryModel>();
            // There is no RequireComponent here; OnApplicationPause checks the camera for null
            // before use.
            _soldierUICamera = GetComponent<Camera>();

            Dispatcher.Dispatch(new CameraRegisterEvent(CameraEvent.REGISTER_CAMERA, CameraEnum.SOLDIER_UI, _soldierUICamera));
        }

        public override void InitializationComplete()
        {
            _applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);
            // Applies the state already current, which the signal will not report.
            ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);
        }
        #endregion

        #region Event handlers
        private void ApplicationStateChangedHandler(int applicationState)
        {
            _currentState = (ApplicationStateEnum)applicationState;
            if (_currentState == ApplicationStateEnum.SOLDIER_SHEET || _currentState == ApplicationStateEnum.SOLDIER_SHEET_ACTIVATE_POPUP)
            {
                Dispatcher.Dispatch(new CameraEvent(CameraEvent.ACTIVATE_CAMERA, CameraEnum.SOLDIER_UI));
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Unity calls this with pause false when the app resumes, and the soldier UI camera is
        /// then rendered once with RenderDontRestore.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            if (pause == false && _soldierUICamera != null)
            {
                _soldierUICamera.RenderDontRestore();
            }
        }

        private void OnDestroy()
        {
            // Both guards are needed: the model is null if Initialize never ran, and the handler
            // is bound only after InitializationComplete.
            if (_applicationStateHistoryModel != null && _applicationStateHistoryModel.applicationStateChanged.HasCallback(ApplicationStateChangedHandler))
            {
                _applicationStateHistoryModel.applicationStateChanged.Unbind(ApplicationStateChangedHandler);
            }
        }
        #endregion
    }
}
