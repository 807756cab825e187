/*
 * ScriptableObject asset listing Pickable definitions that can be looked up by Uid.
 */
using System.Linq;
using UnityEngine;

namespace Survival.Models
{
	[CreateAssetMenu(menuName = "Pickables", fileName = "Pickables")]
    public class Pickables : ScriptableObject
    {
		#pragma warning disable
		[SerializeField] private Pickable[] _pickables;
		#pragma warning restore

		public IPickable Get(string uid)
		{
			// Returns null when no entry matches and throws when two entries share the uid.
			return _pickables.SingleOrDefault(x => x.Uid == uid);
		}
    }
}
