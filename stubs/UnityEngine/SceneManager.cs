// Stand-in for Unity's UnityEngine.SceneManagement: scenes are names, EngineLoop.scenes is the build list
// (index 0 is the scene the player starts in). A load takes effect at the start of the next frame: Single
// destroys every root that is not DontDestroyOnLoad (their OnDestroy runs) and makes the scene active,
// Additive only adds it; both then fire sceneLoaded. No scene file exists: scenes start empty.
using System;
using System.Collections.Generic;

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
    }

    public static class SceneManager
    {
        private static readonly List<KeyValuePair<Scene, LoadSceneMode>> _pending = new List<KeyValuePair<Scene, LoadSceneMode>>();
        private static Scene _active = new Scene { name = EngineLoop.scenes[0] };

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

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
            _pending.Add(new KeyValuePair<Scene, LoadSceneMode>(new Scene { name = sceneName }, mode));
        }

        internal static void LoadPending()
        {
            KeyValuePair<Scene, LoadSceneMode>[] loads = _pending.ToArray();
            _pending.Clear();
            foreach (KeyValuePair<Scene, LoadSceneMode> load in loads)
            {
                if (load.Value == LoadSceneMode.Single)
                {
                    foreach (GameObject go in EngineLoop._gameObjects.ToArray())
                    {
                        if (!go._destroyed && !go._dontDestroyOnLoad && ReferenceEquals(go.transform._parent, null)) go.DestroyNow();
                    }
                    _active = load.Key;
                }
                sceneLoaded?.Invoke(load.Key, load.Value);
            }
        }

        internal static void Reset()
        {
            _pending.Clear();
            sceneLoaded = null;
            _active = new Scene { name = EngineLoop.scenes[0] };
        }
    }
}
