/*
 * Serializable loot container that picks a random number of distinct entries by weight. GetEntries
 * copies Items so that removals during the draw leave the serialized list intact, rolls a count
 * between Min and Max inclusive, and lets PickEntries draw without replacement, using each entry's
 * Chance as its weight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Things.Models;
using Things.Enums;

namespace Survival.Models
{
	[Serializable]
	public class PickableContainer : IPickable
	{
		public string Name;
		public ThingClass kind;
		public ThingType Tool;
		public bool IsSpecial;
		public int Chance;
		public int Min;
		public int Max;
		public List<ThingEntry> Items;

		public bool IsAvailable = true;

		public ThingType Thing { get { return Tool; } set { Tool = value; } }
		public ThingClass Kind { get { return kind; } set { kind = value; } }

		public string Uid { get { return Name; } }
		public bool Special { get { return IsSpecial; } }

		public IEnumerable<IItemEntry> GetEntries()
		{
			var items = new List<ThingEntry>();
			foreach (var entry in Items)
			{
				items.Add(entry);
			}

			var attempts = UnityEngine.Random.Range(Min, Max + 1);
			var picked = PickEntries(items, attempts);

			var entries = new ThingEntry[attempts];
			picked.CopyTo(entries, 0);
			return entries;
		}

		private ThingEntry[] PickEntries(List<ThingEntry> items, int attempts)
		{
			var amounts = 0f;
			var count = 0;
			var result = new ThingEntry[attempts];

			for (int i = 0, length = items.Count; i < length; i++)
			{
				amounts += items[i].Chance;
			}

			if(items.Count > 0)
			{
				while (attempts > 0 && items.Count > 0 && amounts > 0)
				{
					// Each entry owns a band of width Chance along the running sum: chances 1 and
					// 3 give a total of 4, and a draw of 2.5 skips [0,1) and lands in [1,4),
					// picking the second entry.
					var next = UnityEngine.Random.Range(0, amounts);
					var sum = 0f;

					for (int i = 0, length = items.Count; i < length; i++)
					{
						if (next >= sum && next < sum + items[i].Chance)
						{
							result[count] = items[i];
							amounts -= items[i].Chance;
							// Removing the picked entry and subtracting its weight stops it being
							// picked twice; once entries or weight run out, the remaining result
							// slots stay null.
							items.RemoveAt(i);
							attempts--;
							count++;
							break;
						}
						sum += items[i].Chance;
					}
				}
			}

			return result;
		}
	}
}
