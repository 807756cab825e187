/*
 * Collects the pickable object the player is looking at, or one handed in through the DoPickup
 * signal. IsActual sphere-casts for a PickableComponent within the configured distance and layer,
 * reports the result through CanPickup and caches it. Act then grants either the object's item
 * entries or a special item, and destroys the object.
 */
using System;
using System.Linq;
using UnityEngine;
using Survival.Components;
using Survival.Controllers;
using Statistics.Signals;
using Survival.Helpers;
using Survival.Signals;
using Survival.Windows;

namespace Survival.Activities
{
	public class Pickup : IActivity
	{
		[Serializable]
		public class Settings
		{
			/// <summary>
			/// The class is serializable, so the cast layer and distance can be set as data;
			/// Distance starts at 2.
			/// </summary>
			public LayerMask RayCastLayer;
			public float Distance = 2f;
		}

		private PickableComponent _current;
		private readonly Settings _settings;
		private readonly Caster _caster;
		private readonly PickablesManager _pickables;
		private readonly AddItem _addItem;
		private readonly StatisticsAdd _statisticsAdd;
		private readonly AddExpirience _addExpirience;
		private readonly AddSpecialItem _addSpecialItem;
		private readonly DoPickup _doPickup;
		private readonly CanPickup _canPickup;

		public Pickup(Settings settings, Caster caster, PickablesManager pickables, AddItem addItem, StatisticsAdd statisticsAdd,
                AddExpirience addExpirience, AddSpecialItem addSpecialItem, DoPickup doPickup, CanPickup canPickup)
		{
			_settings = settings;
			_caster = caster;
			_pickables = pickables;
			_addItem = addItem;
			_statisticsAdd = statisticsAdd;
			_addExpirience = addExpirience;
			_addSpecialItem = addSpecialItem;
			_doPickup = doPickup;
			// The signal lets other code pick up a given component directly, without the cast in
			// IsActual.
			_doPickup.Listen(DoPickup);
            _canPickup = canPickup;
		}


		public string Icon => "function_icon_06";
		public int Priority => 1000;

		private void DoPickup(PickableComponent component)
		{
			_current = component;
			Act();
		}

		public bool IsActual(ScreenState state)
		{
			if (state != ScreenState.Gameplay)
			{
				return false;
			}

			_current = _caster.SphereCast<PickableComponent>(_settings.Distance, _settings.RayCastLayer);
			// CanPickup fires on every gameplay check, with null when nothing is in reach.
			_canPickup.Fire(_current);
			return _current != null;
		}

		public void Act()
		{
			if (!_current.Special)
			{
				// ToList materialises the entries so that entries.Count can be read after the
				// loop.
				var entries = _pickables.Get(_current.Uid).GetEntries().ToList();

			    int takenAmount = 0;

			    foreach (var entry in entries)
			    {
			        var count = entry.Count;

			        takenAmount += count;

                    _addItem.Fire(entry.Uid, count);
			        _statisticsAdd.Fire("resource.collected." + entry.Uid, count);
			    }

			    _statisticsAdd.Fire("resource.collected.all", takenAmount);

                // Experience is 10 per entry, not per item. Two entries with counts 3 and 1 give
                // 20 experience and add 4 to resource.collected.all.
                var exp = 10 * entries.Count;

                if (exp > 0)
                {
                    _addExpirience.Fire(exp);
                }
            }
			else
			{
				_addSpecialItem.Fire(_current.Uid);
			}

			// The object is destroyed in both branches, so a special pickup is used up as well.
			_current.Destroy();
		}
	}
}
