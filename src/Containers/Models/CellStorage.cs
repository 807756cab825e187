// A storage of cells (belt, backpack, station containers) that tells its listeners when it changes.
using System;
using System.Linq;
using Things.Models;

namespace Containers.Models
{
	/// <summary>
	/// Wraps the given cell array as it is, so storages can share Cell objects, as StackContainer's
	/// stack does.
	/// </summary>
	public class CellStorage : IStorage
	{
		/// <summary>
		/// Starts as a no-op so Fire can run with no listeners, or after every listener is removed.
		/// </summary>
		private Action _changed = () => { };

		public CellStorage(string uid, Cell[] cells)
		{
			Uid = uid;
			Cells = cells;
		}

		public string Uid { get; private set; }
		public Cell[] Cells { get; private set; }

		public Cell Selected
		{
			// Returns the first selected cell, or null.
			get { return Cells.FirstOrDefault(x => x.Selected); }
		}

		public int Length
		{
			get { return Cells.Length; }
		}

		public Cell Find(ThingType kind)
		{
			return Cells.FirstOrDefault(x => x.Contains(kind));
		}

		public void Clear()
		{
			foreach (var cell in Cells)
			{
				cell.Reset();
			}
			// Sends one notification after all cells are reset.
			Fire();
		}

		public void Listen(Action callback)
		{
			_changed += callback;
		}

		public void Unlisten(Action callback)
		{
			_changed -= callback;
		}

		public void Fire()
		{
			_changed();
		}
	}
}
