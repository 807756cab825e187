/*
 * Lets Unity's serializer store a string-keyed dictionary by copying its pairs into parallel key
 * and value lists before serialization and rebuilding the dictionary from those lists afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Statistics.Models
{
    // helper wrapper on dictionary for unity3d serialization
    public class SerializableDictionary<T> : Dictionary<string, T>, 
        ISerializationCallbackReceiver
    {
        [SerializeField] private List<string> _keys;

        [SerializeField] private List<T> _values;

        public void OnBeforeSerialize()
        {
            // The lists are rebuilt from scratch each time, so index i of _keys always pairs with
            // index i of _values.
            _keys = new List<string>();
            _values = new List<T>();

            foreach (var kvp in this)
            {
                _keys.Add(kvp.Key);
                _values.Add(kvp.Value);
            }
        }

        public void OnAfterDeserialize()
        {
            Clear();

            // Unequal list lengths mean the pairs cannot be matched, so the rebuild stops with an
            // exception.
            if (_keys.Count != _values.Count)
            {
                throw new Exception(string.Format(
                    "there are {0} keys and {1} values after deserialization." +
                    " Make sure that both key and value types are serializable.",
                    _keys.Count, _values.Count));
            }

            for (int i = 0; i < _keys.Count; i++)
            {
                // The indexer is used, so a repeated key keeps its last value instead of throwing.
                this[_keys[i]] = _values[i];
            }

            // The lists are emptied so the pairs are not held a second time. OnBeforeSerialize
            // refills them.
            _keys.Clear();
            _values.Clear();
        }
    }
}
