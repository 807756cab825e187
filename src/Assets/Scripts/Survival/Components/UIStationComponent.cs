/*
 * A station marker whose icon name comes from a sprite; OnDestroyed raises Disposed for
 * subscribers.
 */
using UnityEngine;
using System;

using Construct.Intereface;

namespace Survival.Components
{
	public class UIStationComponent : MonoBehaviour, IDestroyable
	{
		[SerializeField] private Sprite _sprite;
		[SerializeField] private string _station;

		private string _uid;

		/// <summary>
		/// Requires _sprite to be assigned, since the name is read from it.
		/// </summary>
		public string Icon => _sprite.name;
		public string Station => _station;

		public event Action Disposed = () => { };

        public string Uid
		{
			get => _uid;
            set=> _uid = value;
		}

        public void OnDestroyed()
        {
            Disposed();
        }
    }
}
