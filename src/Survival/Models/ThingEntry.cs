/*
 * Serializable weighted entry whose Count is rerolled on every read between Min and Max inclusive,
 * so Min 1 and Max 3 give 1, 2 or 3.
 */
using System;
using UnityEngine;
using Things.Models;

namespace Survival.Models
{
	[Serializable]
	public class ThingEntry : IItemEntry
	{
		public string Name;
		public int Min;
		public int Max;
		public int Chance;

		public string Uid { get{ return Name; } }
		public int Count { get{ return UnityEngine.Random.Range(Min, Max + 1); } }
	}
}
