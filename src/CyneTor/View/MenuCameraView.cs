/*
 * Registers this object's camera as the menu camera and requests its activation whenever the
 * application enters one of a fixed list of states. Registration happens in Initialize. State
 * listening starts at InitializationComplete, which also applies the current state. OnDestroy
 * unbinds the listener. States outside the list dispatch nothing from this view.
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
    /// <summary>
    /// Requiring a Camera ensures GetComponent in Initialize finds one.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class MenuCameraView : AbstractView
    {
        #region Fields
        /// <summary>
        /// Null-checked in OnDestroy because Initialize may not have run.
        /// </summary>
        private ApplicationStateHistoryModel _applicationStateHistoryModel;
        private Camera _camera;
        #endregion

        #region Public methods
        public override void Initialize()
        {
            _camera = GetComponent<Camera>();
            _applicationStateHistoryModel = GetModel<ApplicationStateHistoryModel>();

            Dispatcher.Dispatch(new CameraRegisterEvent(CameraEvent.REGISTER_CAMERA, CameraEnum.MENU, _camera));
        }

        public override void InitializationComplete()
        {
            _applicationStateHistoryModel.applicationStateChanged.Bind(OnApplicationStateChanged);
            // Applies the state already current, which the signal will not report.
            OnApplicationStateChanged(_applicationStateHistoryModel.currentStateId);
        }

        public void OnDestroy()
        {
            // unbind previous state setup method
            if (_applicationStateHistoryModel != null)
            {
                if (_applicationStateHistoryModel.applicationStateChanged.HasCallback(OnApplicationStateChanged))
                {
                    _applicationStateHistoryModel.applicationStateChanged.Unbind(OnApplicationStateChanged);
                }
            }
        }
        #endregion

        #region Private methods
        private void OnApplicationStateChanged(int applicationState)
        {
            var state = (ApplicationStateEnum)applicationState;
            // The menu camera is activated only in these 13 states; a new menu state must be added
            // here for this camera to show.
            if (state == ApplicationStateEnum.NETWORK_CONNECTION ||
                state == ApplicationStateEnum.PICK_TEAM_ORDER_CAMPAIGN ||
                state == ApplicationStateEnum.PICK_TEAM_ORDER_EVENT ||
                state == ApplicationStateEnum.SOLDIER_COLLECTION ||
                state == ApplicationStateEnum.PVE_MISSION_CHOICE ||
                state == ApplicationStateEnum.FIND_ITEM ||
                state == ApplicationStateEnum.REWARD_BATTLE_PVE ||
                state == ApplicationStateEnum.REWARD_SIMULATION ||
                state == ApplicationStateEnum.PLAYER_LEVEL_UP ||
                state == ApplicationStateEnum.EVENT_CHOICE ||
                state == ApplicationStateEnum.EVENT_MISSION_CHOICE ||
                state == ApplicationStateEnum.OBJECTIVE ||
                state == ApplicationStateEnum.SETTINGS)
            {
                Dispatcher.Dispatch(new CameraEvent(CameraEvent.ACTIVATE_CAMERA, CameraEnum.MENU));
            }
        }
        #endregion
    }
}
