/*
 * Maps each key to a list of values and recycles those lists through a stack pool, so Add calls
 * made after Reset reuse old list instances instead of allocating new ones. Enumeration, Keys,
 * Value and the indexer all read the underlying dictionary directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace CyneTor.Type
{
	public class DictionaryOfList<T, U> : IEnumerable<KeyValuePair<T, List<U>>>
	{
        private Dictionary<T, List<U>> _dictionnary = new Dictionary<T, List<U>>();
		
		private Stack<List<U>> _pool = new Stack<List<U>>();

		//------------------------
		public IEnumerator<KeyValuePair<T, List<U>>> GetEnumerator()
		{
			return _dictionnary.GetEnumerator();
		}	

		IEnumerator IEnumerable.GetEnumerator(){
			return _dictionnary.GetEnumerator();
		}

        public Dictionary<T, List<U>>.KeyCollection Keys { get { return _dictionnary.Keys; } }
        public Dictionary<T, List<U>>.ValueCollection Value { get { return _dictionnary.Values; } }

        public List<U> this[T index]
		{
			get
			{
				// Throws KeyNotFoundException for an absent key; check ContainsKey first.
				return _dictionnary[index];
			}
		}

		//------------------------
		public void Reset()
		{
			foreach (T key in _dictionnary.Keys)
			{
				_dictionnary[key].Clear();
				// Each list is cleared before it is pooled so that a reused list starts empty; the
				// dictionary itself is cleared only after the loop, because clearing it while
				// iterating over Keys would throw.
				_pool.Push(_dictionnary[key]);
			}
			_dictionnary.Clear();
		}

		public void Add(T key, U element)
		{
			// A key's list is created only on its first Add, taking a pooled list when one is
			// available.
			if (!_dictionnary.ContainsKey(key))
			{
				if (_pool.Count > 0)
					_dictionnary[key] = _pool.Pop();
				else
					_dictionnary[key] = new List<U>();
			}
			_dictionnary[key].Add(element);
		}

		public bool ContainsKey(T key)
		{
			return _dictionnary.ContainsKey(key);
		}
	}
}
