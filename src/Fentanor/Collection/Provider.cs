using System.Collections.Generic;

namespace Fentanor.Collection
{
    /// <summary>
    /// Provider is the registry of the prototypes of one kind (nodes, symbols, watchers, trees, graphs,
    /// archetypes), found by their key. The loaders fill it, the parsers read and clone from it.
    /// </summary>
    public class Provider<T>
    {
        /// <summary>
        /// One registry per T for the whole run.
        /// </summary>
        private static Provider<T> _instance = new Provider<T>();

        public static Provider<T> instance
        {
            get
            {
                return _instance;
            }
        }

        private Dictionary<string, T> _content = new Dictionary<string, T>();

        public void Register(string key, T value)
        {
            // Registering a key again replaces the earlier value.
            _content[key] = value;
        }

        public T Get(string key)
        {
            T value;
            // A null or unknown key gives default(T), which is null for reference types.
            return key != null && _content.TryGetValue(key, out value) ? value : default(T);
        }

        public bool Contains(string key)
        {
            // Unlike Get, this needs a non-null key, since Dictionary.ContainsKey throws on null.
            return _content.ContainsKey(key);
        }

        public ICollection<string> keys
        {
            get
            {
                return _content.Keys;
            }
        }
    }
}
