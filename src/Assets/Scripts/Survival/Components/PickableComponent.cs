/*
 * Marks an object as pickable by uid and raises OnDestroy whenever it is deactivated.
 */
using System;
using UnityEngine;

namespace Survival.Components
{
	public class PickableComponent : MonoBehaviour
	{
		[SerializeField] private string _uid;

		public string Uid
		{
			get => _uid;
			set => _uid = value;
		}

		/// <summary>
		/// Starts with an empty handler, so raising it needs no null check.
		/// </summary>
		public event Action OnDestroy = () => { };

		public bool IsPickable { get; set; }
		public bool Special { get; set; }

		public void Enable()
		{
			gameObject.SetActive( true );
			GetComponent<Collider>().enabled = true;
		}

		public void Disable()
		{
			// Only the collider is turned off; the object stays visible.
			GetComponent<Collider>().enabled = false;
		}

		public void Destroy()
		{
			// Deactivates and unparents instead of destroying, so a pool can reuse the object.
			gameObject.SetActive( false );
			transform.SetParent( null );
		}

		private void OnDisable()
		{
			// Runs on any deactivation, not only through Destroy.
			OnDestroy();
		}
	}
}
