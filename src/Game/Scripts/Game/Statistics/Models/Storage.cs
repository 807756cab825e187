/*
 * Keeps a string-keyed dictionary of values in memory and persists it as one object under a single
 * data-service key. Adding to an existing key merges the old and new values with the supplied
 * combine function instead of replacing the old value. Load swaps in the stored dictionary. Save
 * writes the current entries and then commits them.
 */
using System;
using System.Collections.Generic;
using Zenject;
using Acme.Cloud.DataService.Interfaces;
using UnityEngine;

namespace Statistics.Models
{
    /// <summary>
    /// Объект управления локальными данными статистики
    /// </summary>  
    internal class Storage<T> : IEnumerable<KeyValuePair<string, T>>
    {
        private readonly string _key;
        private readonly IDataService _db;
        /// <summary>
        /// Merges a repeated key. For example, with (x, y) =&gt; x + y, calling Add("a", 2) and
        /// then Add("a", 3) leaves 5 under "a".
        /// </summary>
        private readonly Func<T, T, T> _add;
        private SerializableDictionary<T> _entries = new SerializableDictionary<T>();

        /// <summary>
        /// Конструктор объекта управления локальными данными
        /// </summary>
        public Storage(string key, IDataService db, Func<T, T, T> add)
        {
            _key = key;
            _db = db;
            _add = add;
        }

        /// <summary>
        /// Добавление данных ф хранилище
        /// </summary>
        public void Add(string key, T entry)
        {
            if (_entries.ContainsKey(key))
            {
                // For reference types the combine function decides whether the stored object is
                // changed in place or replaced by a new one.
                _entries[key] = _add(_entries[key], entry);
            }
            else
            {
                _entries[key] = entry;
            }
        }

        /// <summary>
        /// Проверка данных на наличие
        /// </summary>
        public bool ContainsKey(string key) => _entries.ContainsKey(key);

        /// <summary>
        /// Получение значений по параметру
        /// </summary>
        public T Get(string key) => _entries.ContainsKey(key) ? _entries[key] : default(T);

        /// <summary>
        /// Сохранение данных
        /// </summary>
        public void Save()
        {
            // The entries are staged under _key first, and Save then commits everything the data
            // service holds.
            _db.SetObject(_key, _entries);
            _db.Save();
        }

        /// <summary>
        /// Загрузка сохраненных данных
        /// </summary>
        public void Load()
        {
            // The previous entries are emptied first. If nothing is stored under _key, the ??
            // keeps that emptied dictionary, so the storage starts empty rather than null.
            _entries.Clear();
            _entries = _db.GetObject<SerializableDictionary<T>>(_key) ?? _entries;
        }

        /// <summary>
        /// Удаление сохраненных данных
        /// </summary>
        public void Delete()
        {
            // Unlike Clear, this also removes the persisted copy from the data service.
            _entries.Clear();
            _db.Delete(_key);
        }
        
        /// <summary>
        /// Очистка данных
        /// </summary>
        public void Clear()
        {
            _entries.Clear();
        }

        public void LogAllKeys()
        {
            foreach (var keyValuePair in _entries)
            {
                Debug.Log("[Storage] Key: " + keyValuePair.Key);
            }
        }

        /// <summary>
        /// This enumerates the live dictionary, so calling Add during a foreach over the storage
        /// throws.
        /// </summary>
        public IEnumerator<KeyValuePair<string, T>> GetEnumerator()
        {
            return _entries.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
