/*
 * A Unity asset of gatherable resources looked up by uid. Each resource names the tool use it
 * needs, how many takes it allows and the items each take gives. Get returns null when no uid
 * matches.
 */
using System;
using System.Linq;
using Survival.Models;
using Things.Enums;
using UnityEngine;

namespace Survival.Ux
{
	[CreateAssetMenu(menuName = "Resources DataBase", fileName = "ResourcesDataBase")]
	public class ResourcesDataBase : ScriptableObject
	{
		[SerializeField] private Resource[] _resources;

		public Resource Get(string uid)
		{
			return _resources.FirstOrDefault(x => x.Uid == uid);
		}

		[Serializable]
		public class Resource
		{
			public string Uid;
			public ThingUse Tool;
			public int Amount = 1;
			public ThingEntry[] Items;
		}
	}
}
