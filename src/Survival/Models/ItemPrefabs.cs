/*
 * Maps uids to prefabs. Get returns the prefab of the first entry with that uid, or null when none
 * matches.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Survival.Models
{
	[CreateAssetMenu(menuName = "Item Prefabs", fileName = "ItemPrefabs")]
	public class ItemPrefabs : ScriptableObject, IPrefabProvider
	{
		[SerializeField] private Entry[] _prefabs;

		public GameObject Get(string uid)
		{
			return _prefabs.FirstOrDefault(x => x.Uid == uid)?.Prefab;
		}

		[Serializable]
		public class Entry
		{
			public string Uid;
			public GameObject Prefab;
		}
	}
}
