/*
 * Additively loads a battle template scene on every request, with no check of its load status.
 * Before loading, it clears the battle model's cover data when an earlier template was recorded.
 * LoadScene stores the scene as lastTemplateSceneEnum and attaches a sceneLoaded handler. The
 * handler marks that scene loaded and detaches when a scene with the matching name arrives.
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
	public class LoadBattleTemplateSceneController : AbstractController
	{
		private SceneModel _sceneModel;
		private BattleModel _battleModel;

		public LoadBattleTemplateSceneController() : base()
		{
		}

		public override void CreationComplete()
		{
			_sceneModel = this.GetModel<SceneModel>();
			_battleModel = this.GetModel<BattleModel>();
		}

		public override void Execute()
		{
			SceneNameEnum sceneNameEnumArg = GetEvent<LoadingSceneEvent>().sceneNameEnum;

			// UNSPECIFIED means no template has been loaded yet; otherwise the registered cover
			// objects belong to the earlier template, so they are dropped and deployment readiness
			// is reset.
			if (_sceneModel.lastTemplateSceneEnum != SceneNameEnum.UNSPECIFIED)
			{
				_battleModel.coverIndexToSmartObject.Clear();
				_battleModel.coverReadyForDeployment = false;
			}

			LoadScene(sceneNameEnumArg);
		}

		private void LoadScene(SceneNameEnum sceneNameEnum)
		{
			// Must be set before the load, because the handler matches incoming scene names
			// against this field.
			_sceneModel.lastTemplateSceneEnum = sceneNameEnum;
			SceneManager.sceneLoaded += SceneLoadByUnityHandler;
			SceneManager.LoadScene(SceneHelper.SCENE_ENUM_TO_SCENE_NAME[sceneNameEnum], LoadSceneMode.Additive);
		}

		private void SceneLoadByUnityHandler(Scene scene, LoadSceneMode loadSceneMode)
		{

			// Scenes with other names are ignored, and the handler stays attached until the
			// expected one loads.
			if (string.CompareOrdinal(scene.name, SceneHelper.SCENE_ENUM_TO_SCENE_NAME[_sceneModel.lastTemplateSceneEnum]) == 0)
			{
				SceneManager.sceneLoaded -= SceneLoadByUnityHandler;
				_sceneModel.SetSceneLoadStatus(_sceneModel.lastTemplateSceneEnum, true);
			}

		}

		public override void Reset()
		{
		}
	}
}
