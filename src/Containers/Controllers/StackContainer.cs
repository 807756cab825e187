// The player's inventory: the belt and backpack cells as one stack that fills like CellContainer.Put.
using System;
using System.Linq;
using Containers.Models;
using Things.Models;
using Zenject;

namespace Containers.Controllers
{
	/// <summary>
	/// Joins the belt and backpack into one CellStorage over the same Cell objects, in that order,
	/// so filling Storage changes both. Fire here notifies the belt and backpack listeners, not
	/// Storage's own.
	/// </summary>
	public class StackContainer
	{
		public readonly IStorage Storage;
		private readonly IStorage[] _storages;
		private readonly Items _database;

		public StackContainer([Inject(Id = "belt")] IStorage belt, [Inject(Id = "backpack")] IStorage backpack, Items database)
		{
			_storages = new[] { belt, backpack };
			_database = database;
			Storage = new CellStorage("stack", _storages.SelectMany(x => x.Cells).ToArray());
		}

		public Cell Selected()
		{
			// Returns the belt's selected cell first, then the backpack's, or null.
			return _storages.Select(x => x.Selected).FirstOrDefault(x => x != null);
		}

		public int Count(ThingType thing)
		{
			return Storage.Cells.Where(x => x.Contains(thing)).Sum(x => x.Quantity);
		}

		public bool IsEnoughSpace(ThingType thing, int count)
		{
			var item = _database.Get(thing);
			// An unknown item reports no space. Otherwise, room is summed over all cells.
			return item != null && Storage.Cells.Sum(x => Room(x, item)) >= count;
		}

		public bool Put(ThingType thing, int count)
		{
			if (count < 1 || !IsEnoughSpace(thing, count))
			{
				return false;
			}

			var item = _database.Get(thing);
			// Non-empty cells sort first, and the stable sort keeps the belt before the backpack.
			// For example, with stack size 10 and a cell holding 7 wood, putting 5 puts 3 there
			// and 2 into the first empty cell.
			foreach (var cell in Storage.Cells.OrderBy(x => x.IsEmpty()))
			{
				var amount = Math.Min(count, Room(cell, item));
				if (amount > 0)
				{
					cell.Put(item, amount);
					count -= amount;
				}
			}
			Fire();
			return true;
		}

		public bool Remove(ThingType thing, int count = 1)
		{
			if (count < 1 || Count(thing) < count)
			{
				return false;
			}

			// The selected cell is drained last, so what the player holds stays for as long as
			// possible.
			foreach (var cell in Storage.Cells.Where(x => x.Contains(thing)).OrderBy(x => !x.Selected))
			{
				var amount = Math.Min(count, cell.Quantity);
				cell.Remove(amount);
				count -= amount;
			}
			Fire();
			return true;
		}

		public void Listen(Action callback)
		{
			foreach (var storage in _storages)
			{
				storage.Listen(callback);
			}
		}

		public void Unlisten(Action callback)
		{
			foreach (var storage in _storages)
			{
				storage.Unlisten(callback);
			}
		}

		private void Fire()
		{
			foreach (var storage in _storages)
			{
				storage.Fire();
			}
		}

		/// <summary>
		/// A non-stackable item fits one per empty cell. A cell holding another item has no room,
		/// and Math.Max keeps an overfull cell at 0.
		/// </summary>
		private static int Room(Cell cell, Item item)
		{
			var size = item.Stackable ? item.StackSize : 1;
			return cell.IsEmpty() ? size : cell.Thing.Is(item.Uid) ? Math.Max(0, size - cell.Quantity) : 0;
		}
	}
}
