/*
 * Drifts spawned items along a constant velocity and retires them. Each instance from the spawner
 * gets a FloatingItemComponent and joins _items. Tick moves floating items and deactivates those
 * past the distance limit or already inactive.
 */
using UnityEngine;
using Zenject;
using System.Collections.Generic;
using Survival.Signals;
using Survival.Components;

using System;

namespace Survival.Controllers
{
	public class FloatingItemsManager : ITickable
	{
		private readonly Settings       _settings;
		private readonly PickableSpawner _spawner;

		private readonly Pause _onPause;
		private          bool  _isPause;
		public           bool  IsPaused => true;

		private readonly List<FloatingItemComponent> _items = new List<FloatingItemComponent>();
		/// <summary>
		/// Removals are gathered here and applied after the loop, since changing _items during
		/// foreach would throw.
		/// </summary>
		private readonly List<FloatingItemComponent> _remove = new List<FloatingItemComponent>();

		public FloatingItemsManager( Settings settings, PickableSpawner spawner, Pause onPause )
		{
			_settings = settings;
			_spawner = spawner;
			_onPause = onPause;
			
			_spawner.Listen( OnSpawn );
			
			_onPause.Listen( isPause => _isPause = isPause );
		}

		private void OnSpawn( GameObject instance )
		{
			var component = instance.GetComponent<FloatingItemComponent>();
			// The component is added if the prefab lacks one.
			if ( component == null ) component = instance.AddComponent<FloatingItemComponent>();
			_items.Add( component );
			component.IsFloating = true;
		}

		public void Tick()
		{
			if (_isPause) return;
			
			// The step is subtracted, so with Speed (0,0,1) an item moves toward negative local z
			// at 1 unit per second.
			var step = _settings.Speed * Time.deltaTime;
			foreach ( var item in _items )
			{
				var position = item.Position;
				// With Distance 80, an item starting at z 0 is retired after about 80 s; items
				// already inactive leave the list too.
				if ( position.z < -_settings.Distance || !item.IsActive)
				
				{
					_remove.Add(item);

				}
				else if (item.IsFloating)
				{
					// Items with IsFloating false stay tracked but do not move.
					item.Position = position - step;
				}
				
			}

			foreach ( var item in _remove )
			{
				_items.Remove( item );
				item.gameObject.SetActive( false );
			}
			_remove.Clear();
		}

		[Serializable]
		public class Settings
		{
			public Vector3 Speed = new Vector3( 0f, 0f, 1f );
			public float Distance = 80f;
		}

		
	}
}
