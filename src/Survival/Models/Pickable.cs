/*
 * Serializable loot definition whose entries come back exactly as stored, with no random choice;
 * the serialized name serves as the Uid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Things.Models;
using Things.Enums;

namespace Survival.Models
{
    [Serializable]
    public class Pickable : IPickable
	{
		#pragma warning disable
		[SerializeField] private string _name;
		[SerializeField] private string _icon;
		[SerializeField] private bool _special;
		[SerializeField] private ThingEntry[] _items;
		[SerializeField] private ThingClass _kind;
		[SerializeField] private ThingType _tools;
		#pragma warning restore

		public string Icon { get { return _icon; } }
		public string Uid { get{ return _name; } }
		public bool Special { get{ return _special; } }

		public ThingClass Kind { get { return _kind; } }
		public ThingType Thing { get { return _tools; } }

		public IEnumerable<IItemEntry> GetEntries()
		{
			// Returns the serialized array itself, so every call yields the same entries in the
			// same order.
			return _items;
		}
	}
}
