/*
 * Stores entries in one list and indexes them by integer classifiers, mapping each classifier to
 * the positions of its entries in that list. Adding appends the entry and records its position
 * under every classifier it carries. Removing drops that position and shifts every larger stored
 * position down by one, so the index stays aligned with the list. Class-wide operations such as
 * clearing, stashing and lookup walk these position lists. The index stays correct only while
 * changes go through these methods.
 */
using System.Collections.Generic;
using System.Linq;
using Signal;

namespace CyneTor.Type
{
    public class DataClassifier<T> where T : IEntry
    {
        private Signal<T> _entryAdded = new Signal<T>();
        private List<T> _data = new List<T>();
        /// <summary>
        /// Maps each classifier to positions in _data, kept in ascending order because positions
        /// are appended as entries arrive. A key stays even after its list empties.
        /// </summary>
        private Dictionary<int, List<int>> _classifierToIndex = new Dictionary<int, List<int>>();

        public DataClassifier() {}

        public List<T> all
        {
            // Returns the live list; editing it directly leaves the classifier index out of step.
            get { return _data; }
        }

        public int count
        {
            get { return _data.Count; }
        }

        public Signal<T> entryAdded
        {
            get { return _entryAdded; }
        }

        public void AddEntry(T entry)
        {
            //Fill the classifiers dictionary
            var classifierCount = entry.classifiers.Length;
            for (int i = 0; i < classifierCount; i++)
            {
                if (!_classifierToIndex.ContainsKey(entry.classifiers[i]))
                    _classifierToIndex[entry.classifiers[i]] = new List<int>();

                // The stored position is _data.Count taken before the Add below, which is the
                // index the entry is about to get.
                _classifierToIndex[entry.classifiers[i]].Add(_data.Count);
            }

            _data.Add(entry);
            // Listeners are notified only after both the list and the index are updated.
            _entryAdded.Execute(entry);
        }

        public void AddEntries(T[] entries)
        {
            var length = entries.Length;
            for (int i = 0; i < length; i++)
                AddEntry(entries[i]);
        }

        public void RemoveEntry(T entry)
        {
            // IndexOf gives -1 for an absent entry, which RemoveEntryAt ignores.
            int index = _data.IndexOf(entry);
            RemoveEntryAt(index);
        }

        public void RemoveEntryAt(int index)
        {
            if (index < 0) return;

            //Handle the classifiers dictionary
            var classifierCount = _data[index].classifiers.Length;
            for (int i = 0; i < classifierCount; i++)
                _classifierToIndex[_data[index].classifiers[i]].Remove(index);

            _data.RemoveAt(index);

            //Shift the indexes of the entries placed after the removed one
            foreach (List<int> indexes in _classifierToIndex.Values)
            {
                // For example, with entries at 0, 1 and 2, removing index 1 turns the stored 2
                // into 1, matching that entry's new slot; smaller positions are untouched.
                for (int i = 0; i < indexes.Count; i++)
                {
                    if (indexes[i] > index)
                        indexes[i]--;
                }
            }
        }

        public void RemoveEntries(T[] entries)
        {
            // Each removal looks up the entry's current position, so earlier removals do not stale
            // later ones.
            for (int i = entries.Length - 1; i >= 0; i--)
                RemoveEntry(entries[i]);
        }

        /// <summary>
        /// Clear all classed entries corresponding to the given classifier
        /// </summary>
        public void ClearClassEntries(int classifier)
        {
            bool entriesExist = _classifierToIndex.ContainsKey(classifier);
            // Each RemoveEntryAt also deletes the value from this same list, so walking from its
            // end keeps i inside the shrinking list.
            if (!entriesExist)
                return;

            //Delete all entries classified too.
            for (int i = _classifierToIndex[classifier].Count - 1; i >= 0; i--)
                RemoveEntryAt(_classifierToIndex[classifier][i]);
        }

        /// <summary>
        /// Clear all classed entries corresponding to each classifier of the list
        /// </summary>
        public void ClearClassEntriesList(int[] classifiers)
        {
            var length = classifiers.Length;
            for(int i = 0; i < length; i++)
                ClearClassEntries(classifiers[i]);
        }

        /// <summary>
        /// Return a list of index corresponding to entries with the desired classifier
        /// </summary>
        public List<int> ClassedData(int classifier)
        {
            bool entriesExist = _classifierToIndex.ContainsKey(classifier);
            // Returns the internal list itself, or null for a never-seen classifier. A classifier
            // whose entries were all removed yields an empty list.
            return entriesExist ? _classifierToIndex[classifier] : null;
        }

        /// <summary>
        /// Return the element at the given index in the specified classifier
        /// </summary>
        public T ClassedDataAt(int classifier, int index)
        {
            bool entriesExist = _classifierToIndex.ContainsKey(classifier);
            // index is a position inside the classifier's list, not in _data; ClassedDataAt(c, 0)
            // is the earliest remaining entry with classifier c.
            return entriesExist ? _data[_classifierToIndex[classifier][index]] : default(T);
        }

        public void Stash(int classifier)
        {
            if (!_classifierToIndex.ContainsKey(classifier))
                return;

            int count = _classifierToIndex[classifier].Count;
            for (int i = 0; i < count; ++i)
            {
                T data = _data[_classifierToIndex[classifier][i]];
                // Only the entry's flag changes; stashed entries stay in the list and the index.
                data.isStashed = true;
            }
        }

        public void Stash(int[] classifiers)
        {
            int length = classifiers.Length;
            for (int i = 0; i < length; ++i)
                Stash(classifiers[i]);
        }

        public void Unstash(int classifier)
        {
            if (!_classifierToIndex.ContainsKey(classifier))
                return;

            int count = _classifierToIndex[classifier].Count;
            for (int i = 0; i < count; ++i)
            {
                T data = _data[_classifierToIndex[classifier][i]];
                data.isStashed = false;
            }
        }

        public void Unstash(int[] classifiers)
        {
            int length = classifiers.Length;
            for (int i = 0; i < length; ++i)
                Unstash(classifiers[i]);
        }

        public void Clear()
        {
            _data.Clear();
            // Empties both structures without raising any signal.
            _classifierToIndex.Clear();
        }

        public override string ToString()
        {
            List<int> ids = _classifierToIndex.Keys.ToList();
            // Classifiers print in ascending order, each followed by the ToString output of its
            // entries.
            ids.Sort();

            string str = string.Empty;
            foreach (int id in ids)
            {
                str += id + " ------------------- \n";
                for (int i = 0; i < _classifierToIndex[id].Count; i++)
                {
                    str += _data[_classifierToIndex[id][i]].ToString();
                }
                str += "--------------------------- \n";
            }

            return str;
        }
    }
}
