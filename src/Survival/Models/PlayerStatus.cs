/*
 * Holds the Health, Hunger and Thirst statuses picked from a list by Uid, with index access to all
 * three.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Things.Models;

namespace Survival.Models
{
	[System.Serializable]
	public class PlayerStatus
	{
		public readonly Status Health;
		public readonly Status Hunger;
		public readonly Status Thirst;

		public PlayerStatus(List<Status> statuses)
		{
			// Single throws unless exactly one status carries each of the three uids.
			Health = statuses.Single(x => x.Uid == "Health");
			Hunger = statuses.Single(x => x.Uid == "Hunger");
			Thirst = statuses.Single(x => x.Uid == "Thirst");
		}

		public Status this[int index]
		{
			get
			{
				// Index 0 or below gives Health, 1 gives Hunger, and any higher value, such as 5,
				// gives Thirst.
				return ((index < 1) ? Health : (index == 1) ? Hunger : Thirst);
			}
		}
	}
}
