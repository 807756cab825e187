/*
 * Drives fishing with a rod through three states. Act in None casts, and the drawer then reports
 * either a bite through OnCollide or a miss through OnMiss. The catch is settled either by the HUD
 * bobber, which calls Take with its own result, or by Act during a bite, which reels in empty.
 * IsActual caches _selected, and Take, OnMiss and Act read it. Press and Release do nothing here,
 * so IsUse only reports whether a cast is in progress.
 */
using System;
using Survival.Drawers;
using Survival.Windows.Panels;
using Things.Enums;
using Things.Models;
using Containers.Controllers;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Windows;
using Other;

namespace Survival.Activities
{
	public class Fishing : AudioActivity, IActivityLerp
	{
		private State _state = State.None;
		private readonly FishingDrawer _fishing;
		private readonly Pickables _pickables;
		private readonly StackContainer _container;
		private Containers.Models.Cell _selected;
		private readonly AddItemMessage _addMessage;
		private readonly Arms _arms;
		private readonly Signals.Swimming _onSwimming;
		private readonly HideBeltBar _onHideBeltBar;
		private readonly HudFishingBobber _bobber;
		private readonly StatisticsInc _statisticsInc;

		private float timer;

		private bool _isSwim;

		public Fishing(FishingDrawer fishing, Pickables pickables, StackContainer container, AddItemMessage addMessage,
			Arms arms, Signals.Swimming onSwimming, HideBeltBar onHideBeltBar, ArmsData armsData, AudioPlayer audioPlayer, HudFishingBobber bobber, StatisticsInc statisticsInc) : base(armsData, audioPlayer)
		{
			_fishing = fishing;
			_pickables = pickables;
			_container = container;
			_addMessage = addMessage;
			_arms = arms;
			_onSwimming = onSwimming;
			_onHideBeltBar = onHideBeltBar;
			_bobber = bobber;
			_statisticsInc = statisticsInc;
			// The bobber's click action calls Take directly, so a catch can finish outside Act.
			_bobber.OnClickAction += Take;
			_onSwimming.Listen(OnSwimming);
		}

		public string Icon => "function_icon_05";
		public int Priority => 200;

		/// <summary>
		/// Any change in swimming, entering or leaving water, resets the state and the drawer.
		/// </summary>
		private void OnSwimming(bool isSwim)
		{
			_isSwim = isSwim;

			_state = State.None;
			_fishing.Disable();
		}

		public bool IsActual(ScreenState state)
		{
			if (state != ScreenState.Gameplay)
			{
				// Outside gameplay, the rod is reset only if a cell was cached, so repeated checks
				// do nothing.
				if (_selected == null)
				{
					return false;
				}

				Disable();
				return false;
			}

			_selected = _container.Selected();
			bool isActual = _selected != null && _selected.Thing != null && _selected.Thing.Use == ThingUse.FishingRod;

			if (isActual)
			{
				_arms.Draw(_selected.Thing.Uid, _selected.Thing.Use);
				UpdateAudioData(_selected.Thing.Uid.Uid);
			}

			return isActual;
		}

		private void Disable()
		{
			_state = State.None;
			_fishing.Disable();
			_arms.Disable();
			_selected = null;
		}

		public void Act()
		{
			if (!_isSwim)
			{
				_fishing.Listen(OnCollide, OnMiss);
				
				// Action means the line is out and waiting, so another Act is ignored until a bite
				// or a miss.
				switch (_state)
				{
					case State.None:
						_state = State.Action;
						_onHideBeltBar.Fire(true);
						PlayRandomInAudio();
						_arms.Use(_selected.Thing.Use, _fishing.Drop);
						break;
					case State.Action:
						break;
					case State.Collide:
						_bobber.Act();
						// Acting during a bite reels in with a false result, so no fish is added.
						Take(false);
						break;
				}
			}
		}

		public void Take(bool result)
		{
			_state = State.None;

			PlayRandomOutAudio();

			_onHideBeltBar.Fire(false);
			_arms.Disable();
			_arms.Draw(_selected.Thing.Uid, _selected.Thing.Use);
			_fishing.Disable();
			
			// Only a true result adds one FishFresh to the container, shows the message and counts
			// the catch.
			if (result)
			{
				_statisticsInc.Fire("player.fishCaught");
				_container.Put(new ThingType("FishFresh"), 1);
				_addMessage.Fire(new ThingType("FishFresh"), 1);
			}
		}

		public void OnCollide()
		{
			_state = State.Collide;
			PlayRandomActionAudio();
			_bobber.OnFishing();
		}

		public void OnMiss()
		{
			_state = State.None;

			_arms.Disable();
			_arms.Draw(_selected.Thing.Uid, _selected.Thing.Use);
			_fishing.Disable();
			_onHideBeltBar.Fire(false);
		}

		public bool IsUse()
		{
			return !(_state == State.None);
		}

		public float Press()
		{
			return 0;
		}

		public void Release()
		{
		}

		public void NotActual()
		{
			if (_selected != null)
			{
				Disable();
			}
		}

		private enum State
		{
			None = 0,
			Action = 1,
			Collide = 2
		}
	}
}
