// Stand-in for Unity's GameObject: the component list, the Transform hierarchy, activation (Awake and
// OnEnable/OnDisable as Unity runs them) and component lookups on self, children and parents.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _dontDestroyOnLoad;
        internal string _sceneName = SceneManagement.SceneManager.GetActiveScene().name;
        private Transform _transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
            ActivateTree();
        }

        public GameObject(string name, params System.Type[] components) : this(name)
        {
            foreach (System.Type type in components) AddComponent(type);
        }

        internal GameObject(string name, bool bare)
        {
            _name = name;
            _transform = new Transform();
            Attach(_transform);
            EngineLoop._gameObjects.Add(this);
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public int layer { get; set; }

        /// <summary>The scene of the root of this object's tree.</summary>
        public SceneManagement.Scene scene
        {
            get { return new SceneManagement.Scene { name = _transform.root.gameObject._sceneName }; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; !ReferenceEquals(t, null); t = t._parent)
                {
                    if (!t._gameObject._activeSelf) return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            if (!wasActive && activeInHierarchy) ActivateTree();
            else if (wasActive && !activeInHierarchy) DeactivateTree();
        }

        internal void Attach(Component component)
        {
            component._gameObject = this;
            _components.Add(component);
            if (component is MonoBehaviour behaviour) EngineLoop._behaviours.Add(behaviour);
        }

        internal void ReplaceTransform(System.Type type)
        {
            if (_transform.GetType() == type) return;
            Transform old = _transform;
            Transform replacement = (Transform)CreateInstance(type);
            replacement._gameObject = this;
            replacement.CopyLocalFrom(old);
            replacement._parent = old._parent;
            if (!ReferenceEquals(old._parent, null)) old._parent._children[old._parent._children.IndexOf(old)] = replacement;
            foreach (Transform child in old._children)
            {
                child._parent = replacement;
                replacement._children.Add(child);
            }
            _components[_components.IndexOf(old)] = replacement;
            old._destroyed = true;
            _transform = replacement;
        }

        /// <summary>Runs Awake (once) and OnEnable on every enabled behaviour of the active part of this tree.</summary>
        internal void ActivateTree()
        {
            if (!activeInHierarchy) return;
            foreach (Component component in _components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour._destroyed) behaviour.Activate();
            }
            foreach (Transform child in _transform._children.ToArray())
            {
                if (child._gameObject._activeSelf) child._gameObject.ActivateTree();
            }
        }

        internal void DeactivateTree()
        {
            foreach (Component component in _components.ToArray())
            {
                if (component is MonoBehaviour behaviour) behaviour.Deactivate();
            }
            foreach (Transform child in _transform._children.ToArray())
            {
                if (child._gameObject._activeSelf) child._gameObject.DeactivateTree();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(System.Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                ReplaceTransform(type);
                return _transform;
            }
            foreach (object attribute in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (System.Type required in ((RequireComponent)attribute).types)
                {
                    if (required != null && GetComponent(required) == null) AddComponent(required);
                }
            }
            // No DisallowMultipleComponent check is made here, so a second component of such a
            // type is added; Unity refuses to add it.
            Component component = (Component)CreateInstance(type);
            Attach(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy) behaviour.Activate();
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in _components)
            {
                if (!component._destroyed && component is T found) return found;
            }
            return default(T);
        }

        public Component GetComponent(System.Type type)
        {
            foreach (Component component in _components)
            {
                if (!component._destroyed && type.IsInstanceOfType(component)) return component;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            GetComponents(result);
            return result.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component component in _components)
            {
                if (!component._destroyed && component is T found) results.Add(found);
            }
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            GetComponentsInChildren(includeInactive, result);
            return result.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            GetComponentsInChildren(false, results);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            CollectInChildren(includeInactive, results);
        }

        private void CollectInChildren<T>(bool includeInactive, List<T> results)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component component in _components)
            {
                if (!component._destroyed && component is T found) results.Add(found);
            }
            foreach (Transform child in _transform._children) child._gameObject.CollectInChildren(includeInactive, results);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; !ReferenceEquals(t, null); t = t._parent)
            {
                if (!t._gameObject.activeInHierarchy) continue;
                T found = t._gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>
        /// A name containing '/' is compared whole here, whereas Unity's GameObject.Find reads such
        /// a name as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineLoop._gameObjects)
            {
                if (!go._destroyed && go.activeInHierarchy && go._name == name) return go;
            }
            return null;
        }

        internal override void DestroyNow()
        {
            if (_destroyed) return;
            if (activeInHierarchy) DeactivateTree();
            DestroyTree();
            if (!ReferenceEquals(_transform._parent, null)) _transform._parent._children.Remove(_transform);
            _transform._parent = null;
        }

        private void DestroyTree()
        {
            foreach (Transform child in _transform._children.ToArray()) child._gameObject.DestroyTree();
            foreach (Component component in _components.ToArray())
            {
                if (component is MonoBehaviour behaviour) behaviour.Destroyed();
                component._destroyed = true;
            }
            _destroyed = true;
            EngineLoop._gameObjects.Remove(this);
        }
    }
}
