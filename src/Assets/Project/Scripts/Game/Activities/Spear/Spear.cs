/*
 * Handles spear attacks. IsActual caches the selected spear, its audio set, its reach and its
 * damage. Act starts the arm thrust with Hit as the callback and plays the throw-in sound at once.
 * Hit raycasts from the screen centre and damages the shark when it strikes an enemy.
 */
using UnityEngine;
using Containers.Controllers;
using Setting.Models;
using Survival.Ai;
using Survival.Models;
using Survival.Ux;
using Survival.Windows;
using Things.Enums;

namespace Survival.Activities
{
	public class Spear : AudioActivity, IActivity
	{
		private readonly StackContainer _container;
		private Containers.Models.Cell _selected;
		private readonly Arms _arms;
		private readonly ArmsData _armsData;
		private readonly ResourcesManager _resourcesManager;
		private readonly Shark _shark;
		private readonly GameSettings _settings;

		private float _distance;
		private int _damage;
		private int _layerMask;

		public Spear(StackContainer container, Arms arms, ArmsData armsData, ResourcesManager resourcesManager, Other.AudioPlayer audioPlayer, Shark shark, GameSettings settings) : base(armsData, audioPlayer)
		{
			_container = container;
			_arms = arms;
			_armsData = armsData;
			_resourcesManager = resourcesManager;
			_shark = shark;
			_settings = settings;
			// The raycast in Hit tests only colliders on the Enemy layer, so colliders on other
			// layers do not block it.
			_layerMask = LayerMask.GetMask("Enemy");
		}

		public string Icon => "function_icon_04";
		public int Priority => 200;

		public bool IsActual(ScreenState state)
		{
			// Leaving gameplay only drops the cached cell; the arms are left as they are.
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
			bool isActual = _selected != null && _selected.Thing != null && _selected.Thing.Use == ThingUse.Spear;
			
			if (isActual)
			{
				_arms.Draw(_selected.Thing.Uid, _selected.Thing.Use);
				UpdateAudioData(_selected.Thing.Uid.Uid);
				_distance = _armsData.Get(_selected.Thing.Uid.ToString()).Distance;
				_damage = _armsData.Get(_selected.Thing.Uid.ToString()).Damage;
			}
			return isActual;
		}

		public void Act()
		{
			_arms.Use(_selected.Thing.Use, Hit);
			PlayRandomInAudio();
		}

		public void Hit()
		{
			Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));

				RaycastHit hit;
				if (Physics.Raycast(ray, out hit, _distance, _layerMask))
				{
					Collider collider = hit.collider;

					if (collider != null)
					{
						// Both the layer and the tag must match. The damage goes to the single
						// injected Shark, whichever enemy collider was struck, followed by the hit
						// sound and a vibration.
						if(collider.CompareTag("Enemy"))
						{
							_shark.ApplyDamage();
							PlayRandomActionAudio();
							_settings.HandleVibration();
						}
					}
				}
			}
	}
}
