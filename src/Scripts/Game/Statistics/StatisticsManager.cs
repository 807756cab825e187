/*
 * Collects statistics from two signals: StatisticsInc adds 1 to a plain counter, and StatisticsAdd
 * folds a value into a StatisticEntry. There are three stores under separate data keys: local
 * counters, local entries and global entries. Listen and Unlisten keep a per-key reference count.
 * Only keys with at least one listener fire a StatisticEvent after an update. SaveGlobal folds the
 * local stores into the global one, and ClearLocal wipes the local stores. Initialize subscribes
 * and loads, and Dispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Statistics.Models;
using Statistics.Signals;
using UnityEngine;
using Zenject;

namespace Statistics
{
    /// <summary>
    /// Менеджер сбора и хранения статистики
    /// </summary>
    public class StatisticsManager : IInitializable, IDisposable
    {
        private readonly Storage<double> _local;
        private readonly Storage<StatisticEntry> _localEntries;
        private readonly Storage<StatisticEntry> _globalEntries;
        private readonly StatisticsAdd _add;
        private readonly StatisticsInc _inc;
        private readonly StatisticEvent _event;
        private readonly Dictionary<string, int> _keyEvents = new Dictionary<string, int>();

        public StatisticsManager(IDataService service, StatisticsAdd add,
            StatisticsInc inc, StatisticEvent ev)
        {
            _add = add;
            _inc = inc;
            _event = ev;
            _local = new Storage<double>("Player.Statistic", service,
                (x, y) => x + y);
            // The StatisticEntry + operator changes and returns its left operand, so a repeated
            // key updates the stored entry in place.
            _localEntries = new Storage<StatisticEntry>("Player.StatisticEntry", service,
                (x, y) => x + y);
            _globalEntries = new Storage<StatisticEntry>("Player.GlobalStatistic", service,
                (x, y) => x + y);
        }

        public void Initialize()
        {
            _inc.Listen(OnInc);
            _add.Listen(OnAdd);
            _local.Load();
            _localEntries.Load();
            _globalEntries.Load();
            Debug.Log("[StatisticsManager] Initialized!");
        }

        public void Dispose()
        {
            _localEntries.LogAllKeys();
            _inc.Unlisten(OnInc);
            _add.Unlisten(OnAdd);
        }

        private void OnInc(string key)
        {
            // Two increments of "x" leave 2 under "x".
            _local.Add(key, 1d);
            if (_keyEvents.ContainsKey(key))
            {
                // If the key exists only as a counter, the entry is built from it with Count 1.
                // For example, a counter of 2 gives Total 2, Average 2, Count 1 and Last 2.
                _event.Fire(key, GetLocalEntry(key));
            }
        }

        private void OnAdd(string key, double value)
        {
            // Adding 4 and then 6 to one key gives Total 10, Count 2, Average 5 and Last 6.
            _localEntries.Add(key, new StatisticEntry(value));
            if (_keyEvents.ContainsKey(key))
            {
                _event.Fire(key, GetLocalEntry(key));
            }
        }

        public double Get(string key) => _local.Get(key);

        /// <summary>
        /// Подписка на события по ключу
        /// </summary>
        public void Listen(string key)
        {
            if (_keyEvents.ContainsKey(key))
            {
                // Each Listen call must be matched by an Unlisten call before events for the key
                // stop.
                _keyEvents[key]++;
            }
            else
            {
                _keyEvents.Add(key, 1);
            }
        }

        /// <summary>
        /// Отписка от событий по ключу
        /// </summary>
        public void Unlisten(string key)
        {
            // Unlisten on a key that was never listened to does nothing.
            if (_keyEvents.ContainsKey(key))
            {
                _keyEvents[key]--;
                if (_keyEvents[key] == 0)
                {
                    _keyEvents.Remove(key);
                }
            }
        }

        public StatisticEntry GetLocalEntry(string key)
        {
            StatisticEntry entry = null;
            if (_localEntries.ContainsKey(key))
            {
                entry = _localEntries.Get(key);
            }
            else
            {
                // If the key is missing from both stores, the counter reads 0, so the result is an
                // entry with Total 0 and Count 1.
                entry = new StatisticEntry(_local.Get(key));
            }
            return entry;
        }

        /// <summary>
        /// Returns null for keys that have no global entry.
        /// </summary>
        public StatisticEntry GetGlobalEntry(string key) => _globalEntries.Get(key);

        public StatisticEntry GetEntry(string key)
        {
            // The local part is built only when a local store has the key, so an unknown key does
            // not produce a zero entry.
            var local = _localEntries.ContainsKey(key) || _local.ContainsKey(key) ? GetLocalEntry(key) : null;
            var global = GetGlobalEntry(key);
            if (local != null && global != null)
            {
                // A copy is made because + changes its left operand, and the stored global entry
                // must stay unchanged. For example, global Total 10 with Count 2 plus local Total
                // 6 with Count 3 gives Total 16, Count 5 and Average 3.2, with Last taken from the
                // local entry.
                var sum = new StatisticEntry(global.Total)
                {
                    Average = global.Average,
                    Count = global.Count,
                    Last = global.Last
                };
                return sum + local;
            }
            if (local != null)
            {
                return local;
            }
            if (global != null)
            {
                return global;
            }
            return null;
        }

        public void SaveLocal()
        {
            _local.Save();
            _localEntries.Save();
        }

        public void SaveGlobal()
        {
            foreach (var keyValuePair in _localEntries)
            {
                var entry = keyValuePair.Value;
                // The local entry is copied because Add stores a new key's object directly and
                // later changes it with +. Without the copy, the global and local stores would
                // share one object.
                _globalEntries.Add(keyValuePair.Key, new StatisticEntry(entry.Total) { Average = entry.Average, Count = entry.Count, Last = entry.Last });
            }
            // Each local counter becomes a global entry with Count 1. The local stores are not
            // cleared, so calling SaveGlobal again adds the same values a second time.
            foreach (var keyValuePair in _local)
            {
                _globalEntries.Add(keyValuePair.Key, new StatisticEntry(keyValuePair.Value));
            }
            _globalEntries.Save();
        }

        public void ClearLocal()
        {
            // Removes both local stores from memory and from the data service. The global store is
            // left as it is.
            _local.Delete();
            _localEntries.Delete();
        }

        /// <summary>
        /// Clears memory only. The persisted copies remain and come back on the next Load.
        /// </summary>
        public void ClearAll()
        {
            _local.Clear();
            _localEntries.Clear();
            _globalEntries.Clear();
        }
    }
}
