using System.Collections.Generic;

namespace Fentanor.Collection
{
    /// <summary>
    /// Marker remembers the values already seen under one key, so that a resource is handled once.
    /// </summary>
    public class Marker<K, V>
    {
        /// <summary>
        /// One static table per K and V pair. It is never cleared, so a value stays registered for
        /// the rest of the run.
        /// </summary>
        private static Dictionary<K, Marker<K, V>> _instances = new Dictionary<K, Marker<K, V>>();

        public static Marker<K, V> GetInstance(K key)
        {
            Marker<K, V> marker;
            if (!_instances.TryGetValue(key, out marker))
            {
                marker = new Marker<K, V>();
                _instances[key] = marker;
            }
            return marker;
        }

        private HashSet<V> _values = new HashSet<V>();

        /// <summary>
        /// True only the first time the value is registered.
        /// </summary>
        public bool Register(V value)
        {
            // HashSet.Add returns false for a value already present.
            return _values.Add(value);
        }
    }
}
