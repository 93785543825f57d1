/*
 * Keeps values in one dictionary per type argument, each keyed by string, and fires the changed
 * signal with the key after every Set; reads and removals fire nothing.
 */
using System.Collections.Generic;
using Signal;

namespace Fentanor.Collection
{
    /// <summary>
    /// DataContainer is a typed store: each value is kept under its key and the type it was set with.
    /// Setting a value tells the listeners of changed its key.
    /// </summary>
    public class DataContainer
    {
        /// <summary>
        /// The outer key is the T given at the call, not the runtime type: after
        /// Set&lt;int&gt;("a", 1), Get&lt;object&gt;("a") finds nothing and returns its default.
        /// </summary>
        private Dictionary<global::System.Type, Dictionary<string, object>> _data = new Dictionary<global::System.Type, Dictionary<string, object>>();

        private Signal<string> _changed = new Signal<string>();

        public Signal<string> changed { get { return _changed; } }

        public void Set<T>(string key, T value)
        {
            Dictionary<string, object> values;
            if (!_data.TryGetValue(typeof(T), out values))
            {
                values = new Dictionary<string, object>();
                _data[typeof(T)] = values;
            }
            // A repeated key overwrites; a null key makes the Dictionary indexer throw before the
            // signal fires.
            values[key] = value;
            _changed.Execute(key);
        }

        public T Get<T>(string key)
        {
            return Get<T>(key, default(T));
        }

        public T Get<T>(string key, T defaultValue)
        {
            Dictionary<string, object> values;
            object value;
            // The cast matches because the value was stored under typeof(T); a null key returns
            // the default.
            if (key != null && _data.TryGetValue(typeof(T), out values) && values.TryGetValue(key, out value)) return (T)value;
            return defaultValue;
        }

        public bool ContainKey<T>(string key)
        {
            Dictionary<string, object> values;
            return key != null && _data.TryGetValue(typeof(T), out values) && values.ContainsKey(key);
        }

        public bool ContainKey(string key)
        {
            // Searches every type's dictionary, so this is true if any Set used the key.
            foreach (Dictionary<string, object> values in _data.Values)
            {
                if (key != null && values.ContainsKey(key)) return true;
            }
            return false;
        }

        public void Remove<T>(string key)
        {
            Dictionary<string, object> values;
            if (_data.TryGetValue(typeof(T), out values)) values.Remove(key);
        }
    }
}
