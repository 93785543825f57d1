// Stand-in for Unity's UnityEngine.SceneManagement and AsyncOperation: scenes are names, EngineLoop.scenes is
// the build list (index 0 is the scene the player starts in); a root GameObject belongs to the scene active
// when it was made (DontDestroyOnLoad moves it out of the loaded scenes). Loads and unloads take effect at
// the start of the next frame, in the order asked: Single destroys every root that is not DontDestroyOnLoad
// (their OnDestroy runs) and makes the scene the only one loaded and the active one, Additive adds it; both
// then fire sceneLoaded; an unload destroys the scene's roots. An asynchronous load reaches progress 0.9 in
// a frame and waits there, not done, until allowSceneActivation is true. No scene file exists: scenes start
// empty.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal float _progress;
        internal bool _isDone;

        public bool allowSceneActivation { get; set; } = true;

        public float progress
        {
            get { return _progress; }
        }

        public bool isDone
        {
            get { return _isDone; }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name { get; internal set; }

        public GameObject[] GetRootGameObjects()
        {
            var roots = new List<GameObject>();
            foreach (GameObject go in EngineLoop._gameObjects)
            {
                if (!go._destroyed && ReferenceEquals(go.transform._parent, null) && go._sceneName == name) roots.Add(go);
            }
            return roots.ToArray();
        }
    }

    public static class SceneManager
    {
        /// <summary>The scene that DontDestroyOnLoad objects belong to; it is not among the loaded scenes.</summary>
        internal const string DONT_DESTROY_ON_LOAD = "DontDestroyOnLoad";

        private sealed class Operation
        {
            public Scene scene;
            public LoadSceneMode mode;
            public bool unload;
            public AsyncOperation async;
        }

        private static readonly List<Operation> _pending = new List<Operation>();
        private static readonly List<Scene> _loaded = new List<Scene> { new Scene { name = EngineLoop.scenes[0] } };
        private static Scene _active = _loaded[0];

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCount
        {
            get { return _loaded.Count; }
        }

        public static Scene GetSceneAt(int index)
        {
            return _loaded[index];
        }

        public static Scene GetActiveScene()
        {
            return _active;
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= EngineLoop.scenes.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
                return;
            }
            LoadScene(EngineLoop.scenes[sceneBuildIndex], mode);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            _pending.Add(new Operation { scene = new Scene { name = sceneName }, mode = mode });
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var operation = new Operation { scene = new Scene { name = sceneName }, mode = mode, async = new AsyncOperation() };
            _pending.Add(operation);
            return operation.async;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            if (!_loaded.Exists(scene => scene.name == sceneName))
            {
                Debug.LogError("Scene to unload is invalid: " + sceneName);
                return null;
            }
            var operation = new Operation { scene = new Scene { name = sceneName }, unload = true, async = new AsyncOperation() };
            _pending.Add(operation);
            return operation.async;
        }

        internal static void LoadPending()
        {
            Operation[] operations = _pending.ToArray();
            foreach (Operation operation in operations)
            {
                if (operation.async != null && !operation.unload)
                {
                    if (operation.async._progress < 0.9f)
                    {
                        operation.async._progress = 0.9f;
                        continue;
                    }
                    if (!operation.async.allowSceneActivation) continue;
                }
                _pending.Remove(operation);
                if (operation.unload) Unload(operation.scene);
                else Load(operation.scene, operation.mode);
                if (operation.async != null)
                {
                    operation.async._progress = 1f;
                    operation.async._isDone = true;
                }
                if (!operation.unload) sceneLoaded?.Invoke(operation.scene, operation.mode);
            }
        }

        private static void Load(Scene scene, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in EngineLoop._gameObjects.ToArray())
                {
                    if (!go._destroyed && !go._dontDestroyOnLoad && ReferenceEquals(go.transform._parent, null)) go.DestroyNow();
                }
                _loaded.Clear();
                _active = scene;
            }
            _loaded.Add(scene);
        }

        private static void Unload(Scene scene)
        {
            foreach (GameObject root in scene.GetRootGameObjects()) root.DestroyNow();
            _loaded.RemoveAll(loaded => loaded.name == scene.name);
            if (_active.name == scene.name && _loaded.Count > 0) _active = _loaded[0];
        }

        internal static void Reset()
        {
            _pending.Clear();
            sceneLoaded = null;
            _loaded.Clear();
            _loaded.Add(new Scene { name = EngineLoop.scenes[0] });
            _active = _loaded[0];
        }
    }
}
