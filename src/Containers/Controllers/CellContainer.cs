/*
 * Edits one storage by cell index. Each call validates the index first; calls that change a cell
 * or its selection then run Storage.Fire.
 */
using Containers.Models;
using Things.Models;
using Zenject;
using UnityEngine;

namespace Containers.Controllers
{
	public class CellContainer : AbstractContainer
	{
		[Inject]
		public CellContainer(IStorage storage, Items database) : base(storage, database)
		{

		}

		/// <summary>
		/// All or nothing: a stackable item goes in only if the total fits, e.g. 8 held, StackSize
		/// 10 and count 3 make 11 and are refused. A non-stackable item needs an empty cell and
		/// count 1.
		/// </summary>
		public bool Put(int index, ThingType thing, int count = 1)
		{
			if (!Check(index) || thing == Item.None || count < 1)
			{
				return false;
			}

			var cell = Storage.Cells[index];
			if (cell.IsEmpty() || cell.Thing.Is(thing))
			{
				var item = _database.Get(thing);
                if (item.Stackable)
                {
                    if (cell.Quantity + count <= item.StackSize)
                    {
                        cell.Put(item, count);
                        Storage.Fire();
                        return true;
                    }
                } else if (cell.IsEmpty() && count == 1) {
                    cell.Put(item, count);
                    Storage.Fire();
                    return true;
                }
			}

			return false;
		}

		/// <summary>
		/// The cell must hold this thing; count is passed straight to Cell.Remove.
		/// </summary>
		public bool Remove(int index, ThingType thing, int count = 1)
        {
            if (!Check(index) || thing == Item.None || count < 1)
			{
				return false;
			}

			var cell = Storage.Cells[index];
			if (!cell.IsEmpty() && cell.Thing.Is(thing))
			{
				cell.Remove(count);				
				Storage.Fire();
				return true;
			}

			return false;
        }

		public bool Swap(int index, Cell other)
		{
			if (!Check(index))
			{
				return false;
			}
			
			if (Storage.Cells[index] == other)
			{
				return false;
			}
			
			Storage.Cells[index].Swap(other);
			Storage.Fire();
            return true;
		}

		/// <summary>
		/// When both cells hold the same stackable thing they merge into this cell, else they swap.
		/// E.g. cell 7, other 6, StackSize 10: 13 exceeds 10, so amount = min(3, 6) = 3, leaving 10
		/// and 3. A full cell gives amount 0, yet the call still fires and returns true.
		/// </summary>
		public bool SwapOrCombine(int index, Cell other)
		{
			if (!Check(index))
			{
				return false;
			}

			var cell = Storage.Cells[index];
			if (cell == other) {
				return false;
			}

			if (cell.Thing != null && other.Thing != null && other.Thing.Stackable && other.Thing.Is(cell.Thing.Uid)) {
				if (other.Quantity + cell.Quantity <= cell.Thing.StackSize) {
					cell.Add(other.Quantity);
                    other.Reset();
				} else {
                    var amount = Mathf.Min(other.Thing.StackSize - cell.Quantity, other.Quantity);
                    if (amount > 0) {
                        cell.Add(amount);
                        other.Remove(amount);
                    }
                }
				Storage.Fire();
				return true;
			}

			Storage.Cells[index].Swap(other);
			Storage.Fire();
            return true;
		}

		public void Select(int index)
		{
			if (Check(index))
			{
				Storage.Cells[index].Selected = true;
				Storage.Fire();
			}
		}

		public void Deselect(int index)
		{
			if (Check(index))
			{
				Storage.Cells[index].Selected = false;
				Storage.Fire();
			}
		}

		/// <summary>
		/// Valid indices run from 0 to Length - 1.
		/// </summary>
		private bool Check(int index)
		{
			return index > -1 && index < Storage.Length;
		}
	}
}
