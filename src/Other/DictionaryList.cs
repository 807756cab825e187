/*
 * Maps each key to a list of values. Add creates the list on first use, and Remove drops the key
 * with its last value, so ContainsKey means the key has values unless a list was set through the
 * indexer.
 */
using System.Collections.Generic;

namespace Other
{
    public class DictionaryList<T, U>
    {
        private Dictionary<T, List<U>> _dictionary;

        public DictionaryList()
        {
            _dictionary = new Dictionary<T, List<U>>();
        }

        public List<U> this[T key]
        {
            get { return _dictionary[key]; }
            set { _dictionary[key] = value; }
        }

        public Dictionary<T, List<U>>.KeyCollection Keys
        {
            get { return _dictionary.Keys; }
        }

        public Dictionary<T, List<U>>.ValueCollection Values
        {
            get { return _dictionary.Values; }
        }

        public void Add(T key, U value)
        {
            if (_dictionary.ContainsKey(key))
            {
                _dictionary[key].Add(value);
            }
            else
            {
                _dictionary.Add(key, new List<U>() {value});
            }
        }

        public void Remove(T key, U value)
        {
            // The key must exist, or the dictionary throws KeyNotFoundException; List.Remove drops
            // only the first equal value.
            var list = _dictionary[key];
            list.Remove(value);
            if (list.Count == 0)
                _dictionary.Remove(key);
        }

        public Dictionary<T, List<U>>.Enumerator GetEnumerator()
        {
            return _dictionary.GetEnumerator();
        }

        public bool ContainsKey(T key)
        {
            return _dictionary.ContainsKey(key);
        }
    }
}
