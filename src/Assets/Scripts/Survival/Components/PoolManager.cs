/*
 * Pools GameObjects per uid under this transform. Get reuses the first inactive instance for a
 * uid, or instantiates the provider's prefab through the Zenject container, stores it and notifies
 * the single listener.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Zenject;

namespace Survival.Components
{
	public class PoolManager : MonoBehaviour
	{
		public Survival.Controllers.PickableSpawner Spawner { get; set; }

		[Inject] private IPrefabProvider _provider;
		[Inject] private DiContainer _diContainer;

		private Action<GameObject> _onInstantiate;
		private readonly Dictionary<string, List<GameObject>> _dictionary = new Dictionary<string, List<GameObject>>();

		private void Start()
		{
			transform.SetAsLastSibling();
			// Presizes the transform hierarchy for about 100 children.
			transform.hierarchyCapacity = 100;
		}

		public void Listen( Action<GameObject> onInstantiate )
		{
			// Replaces any previous listener; only one is kept.
			_onInstantiate = onInstantiate;
		}

		public void Unlisten()
		{
			_onInstantiate = null;
		}

		public GameObject Get( string uid )
		{
			var list = Find( uid );
			// An inactive instance is free for reuse. Get does not activate it, so the caller
			// must.
			var result = list.FirstOrDefault( x => x.activeSelf == false );

			if ( result == null )
			{
				var prefab = _provider.Get( uid );
				if ( prefab == null )
				{
					Debug.LogWarning( $"[PoolManager] Can't find prefab for item: {uid}" );
					// Returns null when no prefab exists for the uid, so callers must check.
					return null;
				}

				result = _diContainer.InstantiatePrefab( prefab );
				result.transform.SetParent( transform, false );
				list.Add( result );
				_onInstantiate?.Invoke( result );
			}
			else
			{
				// Re-parented because pooled objects may have been detached, for example by
				// PickableComponent.Destroy.
				result.transform.SetParent( transform, false );
			}

			return result;
		}

		private List<GameObject> Find( string uid )
		{
			// Creates the list on first use of a uid.
			if ( !_dictionary.ContainsKey( uid ) )
				_dictionary[uid] = new List<GameObject>();

			return _dictionary[uid];
		}
	}
}
