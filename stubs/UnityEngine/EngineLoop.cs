// Stand-in for Unity's player loop, the part of the engine that a host (Host/, the tests) drives:
// Boot() runs the [RuntimeInitializeOnLoadMethod] methods once; Step() runs one frame: Start, FixedUpdate,
// Update, coroutines, LateUpdate, the UI layout, OnRenderObject, the cameras' OnRenderImage, end-of-frame
// coroutines, then the deferred Destroy calls; a scene load asked for takes effect at the start of the next frame.
// Focus/Pause/Quit send the application messages. An exception in one call is logged and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> _gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        private static bool _booted;
        private static float _fixedTime;

        /// <summary>Simulated seconds that one frame lasts.</summary>
        public static float frameDuration = 1f / 60f;

        /// <summary>The build's scene names by build index; the player starts in scene 0.</summary>
        public static readonly List<string> scenes = new List<string> { "Main" };

        /// <summary>Calls every static method marked [RuntimeInitializeOnLoadMethod], once per process.</summary>
        public static void Boot()
        {
            if (_booted) return;
            _booted = true;
            // These methods run in reflection order and before the first scene loads, which
            // happens later in Step; Unity's default load type runs them after the first scene has
            // loaded.
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly == typeof(EngineLoop).Assembly || !References(assembly)) continue;
                System.Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
                foreach (System.Type type in types)
                {
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false)) Invoke(method, null, null);
                    }
                }
            }
        }

        private static bool References(Assembly assembly)
        {
            foreach (AssemblyName name in assembly.GetReferencedAssemblies())
            {
                if (name.Name == "UnityEngine") return true;
            }
            return false;
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) Step();
        }

        public static void Step()
        {
            Boot();
            Time.frameCount++;
            // Each frame moves the clocks forward by exactly frameDuration, however long the frame
            // really took; Unity measures the real time between frames.
            Time.unscaledDeltaTime = frameDuration;
            Time.unscaledTime += frameDuration;
            Time.deltaTime = frameDuration * Time.timeScale;
            Time.time += Time.deltaTime;
            SceneManagement.SceneManager.LoadPending();

            MonoBehaviour[] behaviours = _behaviours.ToArray();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour._started && behaviour._awoken && behaviour.isActiveAndEnabled)
                {
                    behaviour._started = true;
                    Send(behaviour, "Start");
                }
            }
            for (_fixedTime += Time.deltaTime; _fixedTime >= Time.fixedDeltaTime; _fixedTime -= Time.fixedDeltaTime)
            {
                SendToStarted(behaviours, "FixedUpdate");
            }
            SendToStarted(behaviours, "Update");
            ResumeCoroutines(false);
            SendToStarted(behaviours, "LateUpdate");
            UI.LayoutRebuilder.Rebuild();
            SendToStarted(behaviours, "OnRenderObject");
            foreach (MonoBehaviour behaviour in behaviours)
            {
                // the enabled cameras render: the image effects on their objects are given the frame
                if (!behaviour._started || !behaviour.isActiveAndEnabled || FindMethod(behaviour.GetType(), "OnRenderImage", 2) == null) continue;
                Camera camera = behaviour.GetComponent<Camera>();
                // The source is a new, empty RenderTexture the size of the screen on every frame;
                // in Unity it holds the image the camera rendered.
                if (camera != null && camera.isActiveAndEnabled) Send(behaviour, "OnRenderImage", new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.Default), camera.targetTexture);
            }
            ResumeCoroutines(true);

            foreach (KeyValuePair<Object, float> pending in _destroyQueue.ToArray())
            {
                if (pending.Value > Time.time) continue;
                _destroyQueue.Remove(pending);
                pending.Key.DestroyNow();
            }
        }

        private static void SendToStarted(MonoBehaviour[] behaviours, string message)
        {
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour._started && behaviour.isActiveAndEnabled) Send(behaviour, message);
            }
        }

        public static void Focus(bool hasFocus)
        {
            SendToAll("OnApplicationFocus", hasFocus);
        }

        public static void Pause(bool isPaused)
        {
            SendToAll("OnApplicationPause", isPaused);
        }

        public static void Quit()
        {
            SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>Destroys every object, as the end of a play session does.</summary>
        public static void Reset()
        {
            foreach (GameObject go in _gameObjects.ToArray())
            {
                if (ReferenceEquals(go.transform._parent, null)) go.DestroyNow();
            }
            _destroyQueue.Clear();
            SceneManagement.SceneManager.Reset();
            AssetBundle.UnloadAllAssetBundles(true);
        }

        private static void SendToAll(string message, params object[] args)
        {
            foreach (MonoBehaviour behaviour in _behaviours.ToArray())
            {
                if (behaviour._awoken && behaviour.isActiveAndEnabled) Send(behaviour, message, args);
            }
        }

        internal static void QueueDestroy(Object obj, float time)
        {
            _destroyQueue.Add(new KeyValuePair<Object, float>(obj, time));
        }

        internal static MethodInfo FindMethod(System.Type type, string name, int parameterCount)
        {
            string key = type.FullName + ":" + name + ":" + parameterCount;
            if (_methods.TryGetValue(key, out MethodInfo found)) return found;
            for (System.Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == name && method.GetParameters().Length == parameterCount && !method.IsGenericMethodDefinition)
                    {
                        found = method;
                        break;
                    }
                }
                if (found != null) break;
            }
            _methods[key] = found;
            return found;
        }

        internal static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            MethodInfo method = FindMethod(behaviour.GetType(), message, args.Length);
            if (method == null) return;
            object result = Invoke(method, behaviour, args.Length == 0 ? null : args);
            // Here any message whose method returns an IEnumerator starts as a coroutine, Awake
            // and Update included; Unity does this only for some messages, such as Start.
            if (result is IEnumerator routine && !behaviour._destroyed) behaviour.StartCoroutine(routine);
        }

        internal static object Invoke(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return null;
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine coroutine in _coroutines.ToArray())
            {
                if (coroutine._done || coroutine._endOfFrame != endOfFrame) continue;
                if (coroutine._waitFor != null && !coroutine._waitFor._done) continue;
                if (!endOfFrame && (Time.frameCount < coroutine._resumeFrame || Time.time < coroutine._resumeTime)) continue;
                Advance(coroutine);
            }
        }

        /// <summary>Runs a coroutine until its next yield and records what it waits for.</summary>
        internal static void Advance(Coroutine coroutine)
        {
            coroutine._waitFor = null;
            coroutine._endOfFrame = false;
            coroutine._resumeTime = 0f;
            coroutine._resumeFrame = Time.frameCount + 1;
            while (!coroutine._done)
            {
                IEnumerator top = coroutine._stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    coroutine.Finish();
                    return;
                }
                if (coroutine._done) return;
                if (!moved)
                {
                    coroutine._stack.Pop();
                    if (coroutine._stack.Count == 0) coroutine.Finish();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    coroutine._stack.Push(nested);
                    continue;
                }
                if (yielded is Coroutine other) coroutine._waitFor = other;
                else if (yielded is WaitForSeconds wait) coroutine._resumeTime = Time.time + wait._seconds;
                else if (yielded is WaitForEndOfFrame) coroutine._endOfFrame = true;
                return;
            }
        }
    }
}
