/*
 * Unloads the scene named in a LoadingSceneEvent: SceneModel records the scene as not loaded, then
 * Unity's SceneManager starts an asynchronous unload of the scene name that SceneHelper maps from
 * the enum.
 */
using RenleTia;
using Valmetec.Controller;
using Valmetec.Model;
using Valmetec.Network;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Parser;
using UnityEngine.SceneManagement;

namespace CyneTor.Controller
{
    public class UnloadSceneController : AbstractController
    {
        SceneModel _sceneModel;

        public UnloadSceneController()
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
            SceneNameEnum sceneEnum = GetEvent<LoadingSceneEvent>().sceneNameEnum;
            _sceneModel.SetSceneLoadStatus(sceneEnum, false);
            // Returns without waiting; the unload finishes on later frames, after the model
            // already reports the scene as unloaded.
            SceneManager.UnloadSceneAsync(SceneHelper.SCENE_ENUM_TO_SCENE_NAME[sceneEnum]);
        }
    }
}
