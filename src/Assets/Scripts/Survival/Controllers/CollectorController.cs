/*
 * Collects pickables that enter this trigger. It turns each item entry into a CollectItems signal
 * tagged with this collector's Uid.
 */
using System.Linq;
using UnityEngine;
using Survival.Components;

using Survival.Signals;
using Things.Models;
using Zenject;

using Item = Things.Models.Item;

namespace Survival.Controllers
{
	public class CollectorController : MonoBehaviour
	{
		[Inject] private PickablesManager _pickables;
		[Inject] private  Items _db;
		[Inject] private CollectItems _collect;
        
		[HideInInspector] public string Uid;

		private void OnTriggerEnter( Collider other )
		{

			// Only colliders tagged Item that carry a PickableComponent are considered, and the
			// object is destroyed only when collection succeeds.
			if ( other.gameObject.CompareTag( "Item" ) )
			{
				var component = other.transform.GetComponent<PickableComponent>();
				if ( component != null && OnCollect( component ) )
					Destroy( component.gameObject );
			}
		}


		public bool OnCollect( PickableComponent component )
		{
			if ( !component.Special )
			{
				// Looks up the pickable's contents by uid and fires one signal per entry with its
				// item data and count.
				var items = _pickables.Get( component.Uid ).GetEntries().ToList();

				foreach ( var item in items )
				{
					var data = _db.Get( item.Uid );
					_collect.Fire( Uid, data, item.Count );
				}

				return true;
			}
			// Special pickables are refused and left in the scene.
			return false;
		}
	}
}
