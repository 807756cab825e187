/*
 * Offers opening the station the player is looking at. IsActual casts for a UIStationComponent
 * within the configured distance and layer and caches it, and Act fires OpenStation with that
 * cached component.
 */
using System;
using Survival.Components;
using Survival.Helpers;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;

namespace Survival.Activities
{
	public class Station : IActivity
	{
		[Serializable]
		public class Settings
		{
			public LayerMask RayCastLayer;
			public float Distance = 2f;
		}

		private UIStationComponent _current;
		private readonly Settings _settings;
		private readonly Caster _caster;
		private readonly OpenStation _open;

		public Station(Settings settings, Caster caster, OpenStation open)
		{
			_settings = settings;
			_caster = caster;
			_open = open;
		}

		public string Icon => "function_icon_06";
		public int Priority => 500;

		public bool IsActual(ScreenState state)
		{
			if (state != ScreenState.Gameplay)
			{
				return false;
			}

			// This uses a plain Cast, where Pickup uses SphereCast.
			_current = _caster.Cast<UIStationComponent>(_settings.Distance, _settings.RayCastLayer);

			return _current != null;
		}

		public void Act()
		{
			_open.Fire(_current);
		}
	}
}
