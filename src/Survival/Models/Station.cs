/*
 * Station holds a station's serialized settings, and StationInstance wraps one at runtime. Its
 * constructor wires storages and a manufacture according to Kind, and keeps a storage fill state
 * that raises OnStoregesState when it changes. Persistent values live in the Data entries keyed
 * Timestamp, Recipie and Progress. Refresh turns the time since the stored timestamp into a delta
 * for the manufacture, then saves the new timestamp.
 */
using System;
using System.Linq;
using Containers.Models.Storage;
using Things.Models;

namespace Survival.Models
{
	[Serializable]
	public class Station
	{
		private const int _size = 2;

		public string Uid;
		public string Kind;
		public ConstructionUid Construction;
		/// <summary>
		/// A freshly constructed Station starts with two null recipe slots.
		/// </summary>
		public StationRecipe[] Recipes = new StationRecipe[_size];
		public LongEntry[] Entries;
		public Containers.Models.Storage.Settings[] Containers;
	}

	public class StationInstance
	{
		/// <summary>
		/// Starting with an empty handler lets the setter invoke the event without a null check.
		/// </summary>
		public event System.Action<StoragesStateEnum> OnStoregesState = stateEnum => {};

		public bool Destroyed;

		public readonly string Uid;
		private readonly Station _station;

		public readonly LongEntry[] Data;

		private readonly Acme.Analytics.AnalyticsManager _analitics;
		private readonly Statistics.Signals.StatisticsAdd _statisticsAdd;

		private readonly LongEntry _timestamp;
		private readonly LongEntry _currentReciept;

		public readonly Containers.IStorage StorageInput;
		public readonly Containers.IStorage StorageOutput;

		public readonly Manufactures.IManufacture Manufacture;
		public readonly Manufactures.Heat Heat;
		private StoragesStateEnum _storageState;

		public StationInstance(string uid, Station station, Containers.IStorage[] storage, LongEntry[] data, Acme.Analytics.AnalyticsManager analitics, Signals.CollectItems collectItems, Statistics.Signals.StatisticsAdd statisticsAdd)
		{
			Uid = uid;
			Data = data;
			_analitics = analitics;
			_statisticsAdd = statisticsAdd;

			_station = station;
			// Both lookups give null when the key is absent and throw on duplicate keys; later
			// writes to Value update the matching entry held in Data.
			_timestamp = Data.SingleOrDefault(x => x.Key == "Timestamp");
			_currentReciept = Data.SingleOrDefault(f => f.Key == "Recipie");

			// _station is assigned before this switch because Name, which is passed to each
			// manufacture, reads it; an unrecognised kind leaves storages and Manufacture null.
			switch (station.Kind)
			{
				case "Manufacture":
					StorageInput = storage[0];
					StorageOutput = storage[1];

					// Any change in either storage re-evaluates the fill state; the order in which
					// storages are passed does not matter, because one non-empty cell is enough.
					Action checkStorages = () => CheckStorages(StorageInput, StorageOutput);
					StorageInput.Listen(checkStorages);
					StorageOutput.Listen(checkStorages);

					CheckStorages(StorageOutput, StorageInput);

					Manufacture = new Manufactures.Manufacture(Name, _analitics, OnCraft){
						Input = StorageInput.Cells,
						Output = StorageOutput.Cells,
						Progress = Data.SingleOrDefault(x => x.Key == "Progress")
					};
					// Manufacture must already be assigned here, since SetRecipe writes its
					// Recipe.
					SetReciept();
					break;

				case "Christmas":
					StorageInput = storage[0];
					StorageOutput = storage[1];

					var buttonsChange = new Action(() => CheckStorages(StorageInput, StorageOutput));
					StorageInput.Listen(buttonsChange);
					StorageOutput.Listen(buttonsChange);

					CheckStorages(StorageOutput, StorageInput);

					// Same wiring as the Manufacture kind, except that no Progress entry is
					// passed.
					Manufacture = new Manufactures.Manufacture(Name, _analitics, OnCraft){
						Input = StorageInput.Cells,
						Output = StorageOutput.Cells
					};
					SetReciept();
					break;

				// A single storage serves as output, and the Fabric gets no input cells.
				case "Fabric":
					StorageOutput = storage[0];
					StorageOutput.Listen(() => CheckStorages(StorageOutput));

					CheckStorages(StorageOutput);

					Manufacture = new Manufactures.Fabric(Name, _analitics){
						Output = StorageOutput.Cells,
						Progress = Data.SingleOrDefault(x => x.Key == "Progress")
					};
					SetReciept();
					break;

				case "Collector":
					StorageOutput = storage[0];
					StorageOutput.Listen(() => CheckStorages(StorageOutput));

					CheckStorages(StorageOutput);

					var collector = new Manufactures.Collector(Name, _analitics){
						Output = StorageOutput.Cells,
						Progress = Data.SingleOrDefault(x => x.Key == "Progress")
					};

					// The signal reaches every station, so only collections addressed to this Uid
					// are passed to the collector.
					collectItems.Listen((stationUid, item, count) => {
						if(stationUid == Uid){
							collector.OnCollect(item, count);
						}
					});

					Manufacture = collector;
					SetReciept();
					break;

				// Without a Manufacture, Refresh on a chest returns at once.
				case "Chest":
					StorageInput = storage[0];
					break;
			}
		}

		private void OnCraft(string uid, int amount)
		{
			// A craft of uid plank with amount 2 fires the statistic key craft.item.plank with 2.
			_statisticsAdd.Fire("craft.item." + uid, amount);
		}

		public string Name { get{
			return _station.Uid;
		} }
		public string Kind { get{
			return _station.Kind;
		} }
		public StationRecipe[] Recipes { get{
			return _station.Recipes;
		} }

		public StoragesStateEnum StoragesState {
            get{
			    return _storageState;
            }
            // The event fires only on an actual change; the first check in the constructor always
            // fires, because the field starts at None.
            private set{
                if (_storageState != value){
                    _storageState = value;
                    OnStoregesState.Invoke(value);
                }
            }
        }

		/// <summary>
		/// With a saved Recipie entry, the saved index is restored only while the storages hold
		/// items; without one, recipe 0 is selected.
		/// </summary>
		public void SetReciept()
		{
			if(_currentReciept != null)
			{
				if(StoragesState == StoragesStateEnum.FilledOut)
				{
					SetRecipe((int)_currentReciept.Value);
				}
			}
			else
			{
				SetRecipe(0);
			}
		}

        /// <summary>
        /// Sets FilledOut as soon as any cell in any storage is non-empty, otherwise Empty, which
        /// is also the result when no storages are passed.
        /// </summary>
        private void CheckStorages(params Containers.IStorage[] storages)
        {
			foreach (var storage in storages)
            {
                foreach (var item in storage.Cells)
                {
                    if (!item.IsEmpty())
                    {
                        StoragesState=StoragesStateEnum.FilledOut;
					    return;
                    }
                }
            }
            StoragesState= StoragesStateEnum.Empty;
        }

		/// <summary>
		/// Applies the same test as CheckStorages but only returns the result, leaving
		/// StoragesState and its event untouched.
		/// </summary>
		public StoragesStateEnum IsEmptyStorages (params Containers.IStorage[] storages)
		{
			foreach (var storage in storages)
			{
				foreach (var item in storage.Cells)
				{
					if (!item.IsEmpty())
					return StoragesStateEnum.FilledOut;

				}
			}
			return StoragesStateEnum.Empty;
		}

        public enum StoragesStateEnum{None,Empty,FilledOut}

		public void Refresh(long timestamp)
		{
			if(Manufacture == null)
			{
				return;
			}

			// A zero stored timestamp means nothing was saved yet, so the first run works on a
			// delta of zero.
			if(_timestamp.Value == 0)
			{
				_timestamp.Value = timestamp;
			}

			// A stored 1000 and a new 1090 give a delta of 90; a timestamp earlier than the stored
			// one gives 0.
			var delta = (int) (timestamp - _timestamp.Value);
			delta = (delta < 0) ? 0 : delta;

			// A set recipe that is no longer actual resets the manufacture before any time is
			// applied.
			if(!Manufacture.RecipeIsActual() && Manufacture.Recipe != null)
			{
				Manufacture.Reset();
			}

			Execute(delta);

			// Saving after Execute makes the next delta count only time that has not yet been
			// applied.
			_timestamp.Value = timestamp;
		}

		/// <summary>
		/// index must fall within Recipes or the indexing throws; the choice is persisted in the
		/// Recipie entry when that entry exists.
		/// </summary>
		public void SetRecipe(int index)
		{
			if(_currentReciept != null)
			{
				_currentReciept.Value = index;
			}
			Manufacture.Recipe = Recipes[index];
		}

		private void Execute(int delta)
		{
			if(Manufacture == null || !Manufacture.RecipeIsActual())
			{
				return;
			}

			if(Heat != null)
			{
				var amount = Manufacture.Execute(UnityEngine.Mathf.Min(Heat.Amount, delta));

				Heat.Consume(amount);
			}
			else
			{
				Manufacture.Execute(delta);
			}
		}
	}
}
