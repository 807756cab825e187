/*
 * Picks one available container at random, weighted by Chance. For example, chances 1 and 3 pick
 * the second three times in four. It gives null when none is available. Get(uid) searches every
 * container.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Survival.Models
{
	[CreateAssetMenu(menuName = "Container Generator", fileName = "ContainerGenerator")]
	public class ContainerGenerator : ScriptableObject
	{
		[SerializeField] private List<PickableContainer> _containers;

		public IPickable Get()
		{
			var available = _containers.Where(x => x.IsAvailable).ToList();
			var next = UnityEngine.Random.Range(0f, available.Sum(x => x.Chance));

			foreach (var container in available)
			{
				if (next < container.Chance)
				{
					return container;
				}
				next -= container.Chance;
			}

			return available.LastOrDefault();
		}

		public IPickable Get(string uid)
		{
			return _containers.FirstOrDefault(x => x.Uid == uid);
		}
	}
}
