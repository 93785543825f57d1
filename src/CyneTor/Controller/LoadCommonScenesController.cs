/*
 * Loads each scene listed as common additively, marking it as loaded in the scene model before the
 * load call.
 */
namespace CyneTor.Controller
{
    using Helper;
    using Model;
    using Valmetec.Controller;
    using UnityEngine.SceneManagement;

    public class LoadCommonScenesController : AbstractController
    {
        private SceneModel _sceneModel;

        public LoadCommonScenesController()
        {
        }

        public override void CreationComplete()
        {
            _sceneModel = GetModel<SceneModel>();
        }

        public override void Execute()
        {
            int length = SceneHelper.COMMON_SCENES_ENUM.Length;
            for (int i = 0; i < length; ++i)
            {
                // Because the scene is marked first, a later LoadSceneController request for it
                // sees it as loaded and does not start a second load.
                _sceneModel.SetSceneLoadStatus(SceneHelper.COMMON_SCENES_ENUM[i], true);
                SceneManager.LoadScene(SceneHelper.SCENE_ENUM_TO_SCENE_NAME[SceneHelper.COMMON_SCENES_ENUM[i]], LoadSceneMode.Additive);
            }
        }

        public override void Reset()
        {
        }
    }
}
