/*
 * Dispatches a RegisterLightProbesEvent after each Unity scene load whose name maps to a scene
 * enum that in turn maps to an application state. The state is the event's payload. The listener
 * is attached in Start and is not detached in Destroy.
 */
using RenleTia;
using Valmetec.Service;
using ValmetecHistory.Model;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CyneTor.Service
{
    public class RegisterLightProbesService : AbstractService
    {
        private ApplicationStateHistoryModel _applicationStateHistoryModel;

        public RegisterLightProbesService()
        {
        }

        public override void Start()
        {
            updateMode = ServiceUpdateMode.NONE;

            _applicationStateHistoryModel = GetModel<ApplicationStateHistoryModel>();

            SceneManager.sceneLoaded += OnSceneLoaded;

        }

        public override void Destroy()
        {
        }

        public override void Update()
        {
        }

        /// <summary>
        /// Scenes missing from either SceneHelper table are ignored, so no event is dispatched for
        /// them.
        /// </summary>
        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (SceneHelper.SCENE_NAME_TO_SCENE_ENUM.ContainsKey(scene.name))
            {
                var sceneNameEnum = SceneHelper.SCENE_NAME_TO_SCENE_ENUM[scene.name];
                if (SceneHelper.SCENE_ENUM_TO_APPLICATION_STATE.ContainsKey(sceneNameEnum))
                {
                    Dispatcher.Dispatch(new RegisterLightProbesEvent(RegisterLightProbesEvent.REGISTER, SceneHelper.SCENE_ENUM_TO_APPLICATION_STATE[SceneHelper.SCENE_NAME_TO_SCENE_ENUM[scene.name]]));
                }
            }
        }
    }
}
