/*
 * A station marker holding an icon name, a station id and a uid; OnDestroyed raises Disposed for
 * subscribers.
 */
using System;
using UnityEngine;
using Setting.Models;

using Construct.Intereface;

namespace Survival.Components
{
	public class StationComponent : MonoBehaviour, IDestroyable
	{
		[SerializeField, HideInInspector] private string _icon;
		[SerializeField] private string _station;

		private string _uid;

		public string Icon => _icon;
		public string Station => _station;

		/// <summary>
		/// Starts with an empty handler, so OnDestroyed needs no null check.
		/// </summary>
		public event Action Disposed = () => { };

		public string Uid
		{
			get => _uid;
			set => _uid = value;
		}

		public void OnDestroyed()
		{
			Disposed();
		}
	}
}
