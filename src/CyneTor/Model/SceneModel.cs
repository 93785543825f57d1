/*
 * Tracks which scenes are loaded and announces changes through signals. A dictionary keyed by
 * scene enum is seeded in the constructor and then read and written by LoadScene,
 * SetSceneLoadStatus and GetSceneLoadStatus. LoadScene maps an application state to a scene and
 * loads that scene additively once. SetSceneLoadStatus raises sceneStatusChanged only when a value
 * actually changes. Assigning currentAsyncLoading raises asyncOperationStarted with the new
 * operation.
 */
using System;
using System.Collections.Generic;
using Valmetec.Model;
using Signal;
using CyneTor.Enum;
using CyneTor.Type.Enum;
using UnityEngine;
using UnityEngine.SceneManagement;
using CyneTor.Helper;

namespace CyneTor.Model
{
	public class SceneModel : AbstractStateModel
	{
		public SceneNameEnum currentAsyncSceneEnum;
		public SceneNameEnum currentBattleSceneEnum;
		public SceneNameEnum lastTemplateSceneEnum;
		public SceneNameEnum nextTemplateSceneEnum;
		
		private AsyncOperation _currentAsyncOperation;
		/// <summary>
		/// Maps each scene to whether it counts as loaded; a missing key reads as not loaded.
		/// </summary>
		private Dictionary<SceneNameEnum, bool> _sceneNameToLoadedStatus = new Dictionary<SceneNameEnum, bool>();

		private Signal<AsyncOperation> _asyncOperationStarted    = new Signal<AsyncOperation>();
		private Signal<SceneNameEnum, bool> _sceneStatusChanged = new Signal<SceneNameEnum, bool>();

		public SceneModel()
		{
			// Seeds enum values 0 through 34 as not loaded, so LoadScene's direct indexer finds
			// those keys.
			for (int i = 0; i < 35; i++)
				_sceneNameToLoadedStatus[(SceneNameEnum)i] = false;
		}
		
		public AsyncOperation currentAsyncLoading
		{
			get => _currentAsyncOperation;
			// The signal fires on every assignment, including null or the same operation again.
			set
			{
				_currentAsyncOperation = value;
				_asyncOperationStarted.Execute(value);
			}
		}

		public Signal<AsyncOperation> asyncOperationStarted => _asyncOperationStarted;
		public Signal<SceneNameEnum, bool> sceneStatusChanged => _sceneStatusChanged;

		public void LoadScene(ApplicationStateEnum applicationStateEnum)
		{
			if (!SceneHelper.STATE_SCENE.Contains(applicationStateEnum)) return;
			var scene = SceneHelper.APPLICATION_STATE_TO_SCENE_ENUM[applicationStateEnum];
			// The flag is set before the load call and without raising sceneStatusChanged, so a
			// repeat call for the same state does not load the scene a second time.
			if (!_sceneNameToLoadedStatus[scene] )
			{
				_sceneNameToLoadedStatus[scene] = true;
				SceneManager.LoadScene(SceneHelper.SCENE_ENUM_TO_SCENE_NAME[scene], LoadSceneMode.Additive);
			}
		}

		public void SetSceneLoadStatus(SceneNameEnum scene, bool status)
		{
			// Returns early when the stored value already equals status, so listeners only hear
			// real changes.
			if (_sceneNameToLoadedStatus == null || ((_sceneNameToLoadedStatus.ContainsKey(scene) && _sceneNameToLoadedStatus[scene] == status))) return;
			if (!_sceneNameToLoadedStatus.ContainsKey(scene)) _sceneNameToLoadedStatus.Add(scene, status);
			else _sceneNameToLoadedStatus[scene] = status;
			_sceneStatusChanged.Execute(scene, status);
		}

		public bool GetSceneLoadStatus(SceneNameEnum scene)
		{
			if (_sceneNameToLoadedStatus == null || !_sceneNameToLoadedStatus.ContainsKey(scene)) return false;
			else return _sceneNameToLoadedStatus[scene];
		}
	}
}
