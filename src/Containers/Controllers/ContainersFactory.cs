// Makes and keeps every storage and station entry by uid, and loads / saves them with the player.
using System.Collections.Generic;
using System.Linq;
using Containers.Models;
using Save.Models;
using Survival.Models;
using Things.Models;

namespace Containers.Controllers
{
	/// <summary>
	/// Owns storages keyed by uid and long entries keyed by key. Every caller asking for the same
	/// uid or key shares one object. Load fills them from the player record, and Save writes them
	/// all back.
	/// </summary>
	public class ContainersFactory
	{
		private readonly Items _database;
		private readonly Dictionary<string, IStorage> _containers = new Dictionary<string, IStorage>();
		private readonly Dictionary<string, LongEntry> _entries = new Dictionary<string, LongEntry>();

		public ContainersFactory(Items database)
		{
			_database = database;
		}

		public IStorage Container(string uid, int size)
		{
			IStorage storage;
			if (!_containers.TryGetValue(uid, out storage))
			{
				// The size is used only when the storage is first created. Later calls with
				// another size get the existing storage, keeping its first size.
				_containers[uid] = storage = new CellStorage(uid, Enumerable.Range(0, size).Select(x => new Cell()).ToArray());
			}
			return storage;
		}

		public LongEntry Entry(string key, LongEntry value)
		{
			LongEntry entry;
			if (!_entries.TryGetValue(key, out entry))
			{
				// A new entry copies only Value. The Key is refreshed on every call, and an
				// existing Value is kept.
				_entries[key] = entry = new LongEntry { Value = value.Value };
			}
			entry.Key = value.Key;
			return entry;
		}

		public CellContainer Cell(IStorage storage)
		{
			return new CellContainer(storage, _database);
		}

		public void RemoveContainer(string uid)
		{
			_containers.Remove(uid);
		}

		public void RemoveAllContainers()
		{
			_containers.Clear();
			_entries.Clear();
		}

		public void Load(PlayerJson player)
		{
			// Missing lists in the record are treated as empty.
			foreach (var json in player.Containers ?? new List<StorageJson>())
			{
				var storage = Container(json.U, json.C.Count);
				// Copies min(storage length, saved count) cells. For example, a storage made
				// earlier with 4 cells keeps only 4 of 6 saved cells.
				for (var i = 0; i < storage.Length && i < json.C.Count; i++)
				{
					// An empty uid, or a uid that is not in the database, leaves the cell with no
					// item and quantity 0.
					var item = string.IsNullOrEmpty(json.C[i].U) ? null : _database.Get(json.C[i].U);
					storage.Cells[i].Set(item, item == null ? 0 : json.C[i].Q);
				}
				storage.Fire();
			}

			foreach (var entry in player.Entries ?? new LongEntry[0])
			{
				// The value is assigned explicitly because Entry keeps an existing value.
				Entry(entry.Key, entry).Value = entry.Value;
			}
		}

		public void Save(PlayerJson player)
		{
			player.Containers = _containers.Values.Select(x => new StorageJson
			{
				U = x.Uid,
				C = x.Cells.Select(c => new CellData { U = c.IsEmpty() ? string.Empty : c.Thing.Uid.Uid, Q = c.IsEmpty() ? 0 : c.Quantity }).ToList()
			}).ToList();
			player.Entries = _entries.Select(x => new LongEntry { Key = x.Key, Value = x.Value.Value }).ToArray();
		}
	}
}
