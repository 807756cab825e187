/*
 * Asset with a list of Tools. Get returns the first whose Name equals the uid, or null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Survival.Models
{
	[CreateAssetMenu(menuName = "Arms Data", fileName = "ArmsData")]
	public class ArmsData : ScriptableObject
	{
		[SerializeField] private List<Tools> _list;

		public List<Tools> List => _list;

		public Tools Get(string uid)
		{
			return _list.FirstOrDefault(x => x.Name == uid);
		}
	}
}
