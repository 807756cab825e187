/*
 * Lets a selected pickaxe mine resources. IsActual caches the selected cell and reads the tool's
 * reach and damage from ArmsData. Act plays the arm swing, and Hit runs as the swing's callback
 * and raycasts from the screen centre.
 */
using UnityEngine;
using Containers.Controllers;
using Containers.Models;
using Survival.Models;
using Survival.Ux;
using Survival.Windows;
using Things.Enums;

namespace Survival.Activities
{
	public class Pickaxe : IActivity
	{
		private readonly StackContainer _container;
		private Cell _selected;
		private readonly Arms _arms;
		private readonly ArmsData _armsData;
		private readonly ResourcesManager _resourcesManager;

		private float _distance;
		private int _damage;

		public Pickaxe(StackContainer container, Arms arms, ArmsData armsData, ResourcesManager resourcesManager)
		{
			_container = container;
			_arms = arms;
			_armsData = armsData;
			_resourcesManager = resourcesManager;
		}

		public string Icon => "function_icon_04";
		public int Priority => 200;

		public bool IsActual(ScreenState state)
		{
			// Outside gameplay the cached cell is cleared. Act and Hit read _selected, so they
			// depend on a gameplay IsActual having cached it first.
			if (state != ScreenState.Gameplay)
			{
				if (_selected == null)
				{
					return false;
				}

				_selected = null;
				return false;
			}

			_selected = _container.Selected();
			bool isActual = _selected != null && _selected.Thing != null && _selected.Thing.Use == ThingUse.Pickaxe;
			
			if (isActual)
			{
				_arms.Draw(_selected.Thing.Uid, _selected.Thing.Use);
				_distance = _armsData.Get(_selected.Thing.Uid.ToString()).Distance;
				_damage = _armsData.Get(_selected.Thing.Uid.ToString()).Damage;
			}

			return isActual;
		}

		public void Act()
		{
			_arms.Use(_selected.Thing.Use, Hit);
		}

		public void Hit()
		{
			// The ray starts at the middle of the screen and reaches only as far as the cached
			// tool distance. With no layer mask, it can hit a collider on any layer.
			Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));

				RaycastHit hit;
				if (Physics.Raycast(ray, out hit, _distance))
				{
					Collider collider = hit.collider;

					if (collider != null)
					{
						// A Resources-tagged collider is mined using its ResourcesId and the
						// tool's use type. An Enemy tag only logs the cached damage.
						if(collider.CompareTag("Resources"))
						{
							_resourcesManager.Take(collider.GetComponent<ResourcesId>(),_selected.Thing.Use);
						}
						else if(collider.CompareTag("Enemy"))
						{
							Debug.Log("Damege " + _damage + " "+ collider.name );
						}
					}
				}
			}
	}
}
