/*
 * Maps the application state from the event to a scene and, if the scene model does not report
 * that scene as loaded, loads it additively and asynchronously. A sceneLoaded handler waits for
 * that scene's name, then unsubscribes and records the scene as loaded. The scene model holds the
 * pending scene enum and the async operation between these two steps.
 */
namespace CyneTor.Controller
{
    using Type.Enum;
    using Enum;
    using Helper;
    using Model;
    using ValmetecHistory.Event;
    using UnityEngine.SceneManagement;
    using Valmetec.Controller;

    public class LoadSceneController : AbstractController
    {
        private SceneModel _sceneModel;

        public LoadSceneController()
        {
        }

        public override void CreationComplete()
        {
            _sceneModel = GetModel<SceneModel>();
        }

        public override void Reset()
        {
        }

        public override void Execute()
        {
            ApplicationStateEnum applicationStateEnum = (ApplicationStateEnum)GetEvent<ApplicationStateEvent>().stateId;
            LoadScene(applicationStateEnum);
        }

        private void LoadScene(ApplicationStateEnum applicationStateEnum)
        {
            // Associate ApplicationStateEnum with associate SceneName with SceneHelper
            SceneNameEnum sceneEnum = SceneHelper.APPLICATION_STATE_TO_SCENE_ENUM[applicationStateEnum];
            if (!_sceneModel.GetSceneLoadStatus(sceneEnum))
            {
                _sceneModel.currentAsyncSceneEnum = sceneEnum;
                // The handler is hooked before LoadSceneAsync starts, so it is in place when the
                // load completes.
                SceneManager.sceneLoaded += SceneLoadByUnityHandler;
                _sceneModel.currentAsyncLoading = SceneManager.LoadSceneAsync(SceneHelper.SCENE_ENUM_TO_SCENE_NAME[_sceneModel.currentAsyncSceneEnum], LoadSceneMode.Additive);
            }
        }

        private void SceneLoadByUnityHandler(Scene scene, LoadSceneMode loadSceneMode)
        {
            // Scenes loaded by other calls also raise sceneLoaded, so only a name match with the
            // pending scene ends the wait.
            if (string.CompareOrdinal(scene.name, SceneHelper.SCENE_ENUM_TO_SCENE_NAME[_sceneModel.currentAsyncSceneEnum]) == 0)
            {
                SceneManager.sceneLoaded -= SceneLoadByUnityHandler;
                _sceneModel.SetSceneLoadStatus(_sceneModel.currentAsyncSceneEnum, true);
            }
        }
    }
}
