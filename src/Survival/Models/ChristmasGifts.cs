/*
 * Asset listing the gift thing types. Get resolves each one to its Item through the referenced
 * Items asset.
 */
using System.Collections.Generic;
using Things.Models;
using UnityEngine;

namespace Survival.Models
{
	[CreateAssetMenu(menuName = "Christmas Gifts", fileName = "ChristmasGifts")]
	public class ChristmasGifts : ScriptableObject
	{
		[SerializeField] private Items _items;
		[SerializeField] private List<ThingType> _list;

		public List<ThingType> List => _list;

		public Item Get(ThingType thing)
		{
			return _items.Get(thing);
		}
	}
}
