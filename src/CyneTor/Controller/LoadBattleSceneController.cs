/*
 * Loads a battle scene additively unless the scene model already marks it as loaded. LoadScene
 * records the scene as the current battle scene and attaches a sceneLoaded handler. The handler
 * sets the load status once Unity reports a scene with the matching name, then detaches itself.
 */
using UnityEngine.SceneManagement;

using Valmetec.Controller;
using RenleTia;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;

namespace CyneTor.Controller
{
	public class LoadBattleSceneController : AbstractController
	{
		private SceneModel _sceneModel;

		public LoadBattleSceneController() : base()
		{
		}
 
		public override void CreationComplete()
		{
			_sceneModel = this.GetModel<SceneModel>();
		}

		public override void Execute()
		{
			SceneNameEnum sceneNameEnumArg = GetEvent<LoadingSceneEvent>().sceneNameEnum;
			// The status becomes true only inside the handler, after Unity reports the scene as
			// loaded.
			if (_sceneModel.GetSceneLoadStatus(sceneNameEnumArg) == false)
			{
				LoadScene(sceneNameEnumArg);
			}
		}

		private void LoadScene(SceneNameEnum sceneNameEnum)
		{
			_sceneModel.currentBattleSceneEnum = sceneNameEnum;
			// The handler is attached before the load call, so the sceneLoaded callback for this
			// scene reaches it.
			SceneManager.sceneLoaded += SceneLoadByUnityHandler;
			SceneManager.LoadScene(SceneHelper.SCENE_ENUM_TO_SCENE_NAME[sceneNameEnum], LoadSceneMode.Additive);
		}

		private void SceneLoadByUnityHandler(Scene scene, LoadSceneMode loadSceneMode)
		{

			// Scenes with other names are ignored and the handler stays attached; the name is
			// taken from currentBattleSceneEnum when the callback runs, not when the load started.
			if (string.CompareOrdinal(scene.name, SceneHelper.SCENE_ENUM_TO_SCENE_NAME[_sceneModel.currentBattleSceneEnum]) == 0)
			{
				SceneManager.sceneLoaded -= SceneLoadByUnityHandler;
				_sceneModel.SetSceneLoadStatus(_sceneModel.currentBattleSceneEnum, true);
			}

		}

		public override void Reset()
		{
		}
	}
}
