/*
 * Tags a scene object with its resource uid and counts how many times it has been taken.
 */
using UnityEngine;

namespace Survival.Ux
{
	public class ResourcesId : MonoBehaviour
	{
		[SerializeField] private string _uid;

		public string Uid
		{
			get => _uid;
			set => _uid = value;
		}

		public int Taken { get; set; }
	}
}
