/*
 * Serializable loot definition that rolls a random count of entries chosen by weight with
 * replacement, so one entry can appear several times in a single result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Things.Models;
using Things.Enums;
using ItemEntry = Survival.Models.ThingEntry;

namespace Survival.Models
{
    [Serializable]
    public class PickableRandom : IPickable {
		#pragma warning disable
		[SerializeField] private string _uid;
		[SerializeField] private string[] _icons;
		[SerializeField] private ThingClass _kind;
		[SerializeField] private ThingType _tools;
		[SerializeField] private bool _special;
		[SerializeField] private ItemEntry[] _items;
		[SerializeField] private int _min = 1;
		[SerializeField] private int _max = 1;
		[SerializeField] private float _chance = 1;
		#pragma warning restore

		/// <summary>
		/// Each read picks a fresh random icon, so two reads can return different icons.
		/// </summary>
		public string Icon{ get{ return _icons[UnityEngine.Random.Range(0, _icons.Length)]; } }
		public string Uid{ get{ return _uid; } }
		public bool Special { get{ return _special; } }

		public ThingClass Kind { get { return _kind; } }
		public ThingType Thing { get{ return _tools; } }

		public float Chance { get { return _chance; } }

		public IEnumerable<IItemEntry> GetEntries()
		{
			// The count lies between max(1, _min) and max(_min, _max) inclusive: _min 0 and _max 3
			// give 1 to 3, while _min 4 and _max 2 always give 4.
			var attempts = UnityEngine.Random.Range(Mathf.Max(1, _min), Mathf.Max(_min, _max) + 1);
			var items = new ItemEntry[attempts];

			var amounts = 0f;
			var count = 0;

			for (int i = 0, length = _items.Length; i < length; i++)
			{
				amounts += _items[i].Chance;
			}

			// With no entries the loop is skipped and an array of attempts null slots is returned.
			if(_items.Length > 0)
			{
				while (attempts > 0)
				{
					var next = UnityEngine.Random.Range(0, amounts);
					var sum = 0f;

					for (int i = 0, length = _items.Length; i < length; i++)
					{
						// Entries stay in the pool after being chosen; a draw that falls outside
						// every band leaves attempts unchanged, so the while loop draws again.
						if (next >= sum && next < sum + _items[i].Chance)
						{
							items[count] = _items[i];
							attempts--;
							count++;
							break;
						}
						sum += _items[i].Chance;
					}
				}
			}

			return items;
		}
	}
}
