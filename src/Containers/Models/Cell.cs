// One inventory slot: an item and how many of it.
using System;
using Things.Models;

namespace Containers.Models
{
	/// <summary>
	/// Empty means no item or a quantity under 1, so a cell keeping its Thing at quantity 0 still
	/// counts as empty.
	/// </summary>
	public class Cell
	{
		public Item Thing { get; private set; }
		public int Quantity { get; private set; }
		public bool Selected { get; set; }

		public bool IsEmpty()
		{
			return Thing == null || Quantity < 1;
		}

		public void Put(Item item, int count)
		{
			// On an empty cell, the count replaces the quantity. Otherwise it adds to it, so the
			// caller must pass the same item.
			Quantity = IsEmpty() ? count : Quantity + count;
			Thing = item;
		}

		/// <summary>
		/// Writes both values as given, with no checks. Load and Swap rely on this.
		/// </summary>
		public void Set(Item item, int count)
		{
			Thing = item;
			Quantity = count;
		}

		public void Add(int count)
		{
			Quantity += count;
		}

		public void SafeAdd(int count)
		{
			// Caps at the item's StackSize, so Thing must be set.
			Quantity = Math.Min(Quantity + count, Thing.StackSize);
		}

		public void Remove(int count)
		{
			Quantity -= count;
			// Dropping under 1 clears the item as well.
			if (Quantity < 1)
			{
				Reset();
			}
		}

		public void Reset()
		{
			Thing = null;
			Quantity = 0;
		}

		public void Swap(Cell other)
		{
			var thing = Thing;
			var quantity = Quantity;
			Set(other.Thing, other.Quantity);
			other.Set(thing, quantity);
		}

		public bool Contains(ThingType kind)
		{
			return !IsEmpty() && Thing.Is(kind);
		}

		public bool Contains(string uid)
		{
			return !IsEmpty() && Thing.Uid.Is(uid);
		}
	}
}
