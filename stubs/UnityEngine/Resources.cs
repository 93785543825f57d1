// Stand-in for Unity's TextAsset, Resources and AssetBundle over the data folder (the variable CYNETOR_DATA,
// else the first 010_Assets/Resources found above the working directory or this assembly): a text asset at
// path P is the file P.json, P.txt or P.bytes, a data asset (ScriptableObject) the file P.asset; an asset
// bundle named X is the subfolder X/; art that ships no file (Sprite, Material) is a blank holder named
// after its path. Loaded assets are kept until unloaded.
// Prefabs, which Unity serializes and the data folder does not hold, are built in code by the host and
// given to Register: they leave the scene and the player loop, and Load returns them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes;
        }

        public byte[] bytes
        {
            get { return _bytes; }
        }

        public string text
        {
            get
            {
                using (var reader = new StreamReader(new MemoryStream(_bytes), Encoding.UTF8, true)) return reader.ReadToEnd();
            }
        }
    }

    public static class Resources
    {
        private static readonly string[] TEXT_EXTENSIONS = { ".json", ".txt", ".bytes" };
        private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();
        private static string _found;

        internal static string folder
        {
            get
            {
                string configured = Environment.GetEnvironmentVariable("CYNETOR_DATA");
                if (!string.IsNullOrEmpty(configured)) return configured;
                return _found ??= Find(Directory.GetCurrentDirectory()) ?? Find(AppContext.BaseDirectory) ?? Path.Combine("010_Assets", "Resources");
            }
        }

        private static string Find(string from)
        {
            for (DirectoryInfo dir = new DirectoryInfo(from); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "010_Assets", "Resources");
                if (Directory.Exists(candidate)) return candidate;
            }
            return null;
        }

        /// <summary>The host's way to provide an asset built in code (a prefab) under a path.</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go) MakeAsset(go);
            _loaded[Path.GetFullPath(Path.Combine(folder, path)) + "|" + asset.GetType().FullName] = asset;
        }

        private static void MakeAsset(GameObject go)
        {
            EngineLoop._gameObjects.Remove(go);
            foreach (Component component in go._components)
            {
                if (component is MonoBehaviour behaviour) EngineLoop._behaviours.Remove(behaviour);
            }
            foreach (Transform child in go.transform._children) MakeAsset(child.gameObject);
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, System.Type systemTypeInstance)
        {
            return LoadFrom(folder, path, systemTypeInstance);
        }

        internal static Object LoadFrom(string root, string path, System.Type type)
        {
            string file = Path.GetFullPath(Path.Combine(root, path));
            string key = file + "|" + type.FullName;
            if (_loaded.TryGetValue(key, out Object asset)) return asset;
            asset = Read(file, type);
            if (ReferenceEquals(asset, null)) return null;
            asset.name = Path.GetFileName(path);
            _loaded[key] = asset;
            return asset;
        }

        private static Object Read(string file, System.Type type)
        {
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string extension in TEXT_EXTENSIONS)
                {
                    if (File.Exists(file + extension)) return new TextAsset(File.ReadAllBytes(file + extension));
                }
            }
            if ((type.IsAssignableFrom(typeof(ScriptableObject)) || typeof(ScriptableObject).IsAssignableFrom(type)) && File.Exists(file + ".asset"))
            {
                return ScriptableObject.Read(file + ".asset");
            }
            if (type == typeof(Sprite)) return new Sprite();
            if (type == typeof(Material)) return new Material((Shader)null);
            return null;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (KeyValuePair<string, Object> pair in new List<KeyValuePair<string, Object>>(_loaded))
            {
                if (ReferenceEquals(pair.Value, assetToUnload)) _loaded.Remove(pair.Key);
            }
        }

        internal static void UnloadUnder(string root)
        {
            foreach (string key in new List<string>(_loaded.Keys))
            {
                if (key.StartsWith(root + Path.DirectorySeparatorChar)) _loaded.Remove(key);
            }
        }
    }

    public class AssetBundle : Object
    {
        private static readonly List<AssetBundle> _bundles = new List<AssetBundle>();
        private string _folder;

        public static AssetBundle LoadFromFile(string path)
        {
            if (!Directory.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            AssetBundle bundle = new AssetBundle { _folder = Path.GetFullPath(path), name = Path.GetFileName(path) };
            _bundles.Add(bundle);
            return bundle;
        }

        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles()
        {
            return _bundles.ToArray();
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle bundle in _bundles.ToArray()) bundle.Unload(unloadAllObjects);
        }

        public Object LoadAsset(string name, System.Type type)
        {
            return Resources.LoadFrom(_folder, name, type);
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            _bundles.Remove(this);
            if (unloadAllLoadedObjects) Resources.UnloadUnder(_folder);
        }
    }
}
