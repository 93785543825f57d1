// Stand-in for Unity's UnityEngine.Object: names, instance ids, Instantiate (deep copy of a GameObject
// tree with its serialized fields), deferred Destroy, DontDestroyOnLoad, FindObjectOfType, and the rule
// that a destroyed object compares equal to null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public class Object
    {
        private static int _nextInstanceId = 1;
        private int _instanceId = _nextInstanceId++;
        internal string _name = "";
        internal bool _destroyed;

        public string name
        {
            get { return this is Component component && !ReferenceEquals(component._gameObject, null) ? component._gameObject._name : _name; }
            set
            {
                if (this is Component component && !ReferenceEquals(component._gameObject, null)) component._gameObject._name = value;
                else _name = value;
            }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID()
        {
            return _instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && _destroyed;
        }

        public override int GetHashCode()
        {
            return _instanceId;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o._destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        #region Instantiate
        public static T Instantiate<T>(T original) where T : Object
        {
            return Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Clone(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return Clone(original, parent, instantiateInWorldSpace, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Clone(original, parent, true, position, rotation);
        }

        private static T Clone<T>(T original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceRoot = original is GameObject go ? go : (original as Component)?.gameObject;
            if (ReferenceEquals(sourceRoot, null))
            {
                Object copy = (Object)CreateInstance(original.GetType());
                var plainMap = new Dictionary<object, object> { { original, copy } };
                CopySerializedFields(original, copy, plainMap, typeof(Object));
                copy._name = original.name + "(Clone)";
                return (T)copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject rootCopy = CloneTree(sourceRoot, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component from) CopySerializedFields(from, pair.Value, map, from is Transform ? typeof(Transform) : typeof(Component));
            }
            rootCopy._name = sourceRoot._name + "(Clone)";

            Transform t = rootCopy.transform;
            if (!ReferenceEquals(parent, null)) t.SetParent(parent, worldSpace);
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;

            rootCopy.ActivateTree();
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source._name, true);
            copy._activeSelf = source._activeSelf;
            copy.layer = source.layer;
            map[source] = copy;
            Transform from = source.transform;
            copy.ReplaceTransform(from.GetType());
            copy.transform.CopyLocalFrom(from);
            map[from] = copy.transform;
            foreach (Component component in source._components)
            {
                if (component is Transform) continue;
                Component c = (Component)CreateInstance(component.GetType());
                copy.Attach(c);
                if (component is Behaviour b) ((Behaviour)c)._enabled = b._enabled;
                map[component] = c;
            }
            foreach (Transform child in from._children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.AttachTo(copy.transform);
            }
            return copy;
        }

        internal static object CreateInstance(System.Type type)
        {
            return Activator.CreateInstance(type, true);
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsInitOnly || field.IsNotSerialized) return false;
            // The engine's own components keep their settings in auto-properties, which Unity serializes.
            if (field.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false)) return field.DeclaringType.Assembly == typeof(Object).Assembly;
            return field.IsPublic || field.IsDefined(typeof(SerializeField), false);
        }

        private static void CopySerializedFields(object from, object to, Dictionary<object, object> map, System.Type stopAt)
        {
            for (System.Type type = from.GetType(); type != null && type != stopAt && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(field)) field.SetValue(to, CopyValue(field.GetValue(from), map));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            // A null field of a serializable class type stays null in the copy; Unity's serializer
            // gives such a field a new default instance instead.
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum || value is Delegate) return value;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : value;
            System.Type type = value.GetType();
            // An event's listeners added by code are not serialized: the copy starts with none.
            if (value is Events.UnityEventBase) return CreateInstance(type);
            // A serializable struct is returned as it is, so references inside it to objects of
            // the cloned tree still point at the originals, whereas Unity maps them to the copies.
            if (type.IsValueType) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (type.IsSerializable && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null) != null)
            {
                object copy = Activator.CreateInstance(type, true);
                CopySerializedFields(value, copy, map, typeof(object));
                return copy;
            }
            return value;
        }
        #endregion

        #region Destroy
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.QueueDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            obj.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            _destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (IsNull(go)) return;
            GameObject root = go.transform.root.gameObject;
            root._dontDestroyOnLoad = true;
            root._sceneName = SceneManagement.SceneManager.DONT_DESTROY_ON_LOAD;
        }
        #endregion

        #region Find
        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            foreach (GameObject go in EngineLoop._gameObjects)
            {
                if (go._destroyed || !go.activeInHierarchy) continue;
                if (go is T t) result.Add(t);
                foreach (Component component in go._components)
                {
                    if (component is T c && !(component is Behaviour b && !b._enabled)) result.Add(c);
                }
            }
            return result.ToArray();
        }
        #endregion
    }
}
