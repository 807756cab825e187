/*
 * Runs the hook tool as a press-and-hold state machine. Press winds up a throw, release casts it,
 * a press after a hit starts pulling, and holding until the pull finishes collects what the hook
 * carries. The hook drawer reports the outcome through OnCollide or OnMiss, both registered in the
 * constructor. Press returns the value from the drawer's Press, and that value decides both when a
 * pull is complete and what Release does. IsActual caches the selection in _selected for the later
 * steps, and swimming, leaving gameplay or NotActual reset the state to None.
 */
using System;
using Survival.Drawers;
using Containers.Controllers;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Signals;
using Survival.Windows;
using Things.Enums;
using Containers.Models;
using Other;
using Survival.Models;
using UnityEngine;

namespace Survival.Activities
{
	public class Hook : AudioActivity, IActivityLerp
	{
		private State _state = State.None;
		private readonly HookDrawer _hook;
		private readonly PickablesManager _pickables;
		private readonly StackContainer _container;
		private readonly AddItem _addItem;
		private Cell _selected;
		private readonly Arms _arms;
		private readonly HideBeltBar _onHideBeltBar;
		private readonly Signals.Swimming _onSwimming;
		private readonly StatisticsAdd _statisticsAdd;
		private readonly AddExpirience _addExpirience;
		private readonly TutorialStepDone _tutorialStepDone;
		private readonly AudioPlayer _audioPlayer;
		
		/// <summary>
		/// Each delegate unsubscribes its own handler on the first call, so it fires once per Hook
		/// instance and is null afterwards; the null checks in Act and Press cover that.
		/// </summary>
		private Action _hookDrop;
		private Action _hookPull;

		private Action _action;
		private float _percent;
		private bool _isSwim;
		private bool _use;

		public Hook(HookDrawer hook, PickablesManager pickables, StackContainer container, AddItem addItem, Arms arms,
			HideBeltBar onHideBeltBar, Signals.Swimming onSwimming, ArmsData armsData, AudioPlayer audioPlayer, StatisticsAdd statisticsAdd, AddExpirience addExpirience, TutorialStepDone tutorialStepDone) : base(armsData, audioPlayer)
		{
			_hook = hook;
			_pickables = pickables;
			_container = container;
			_addItem = addItem;
			_arms = arms;
			_onHideBeltBar = onHideBeltBar;
			_onSwimming = onSwimming;
			_statisticsAdd = statisticsAdd;
			_addExpirience = addExpirience;
			_tutorialStepDone = tutorialStepDone;
			_hook.Listen(OnCollide, OnMiss);
			_onSwimming.Listen(OnSwimming);

			_hookDrop += OnDropHook;
			_hookPull += OnPullHook;
		}

		public string Icon => "function_icon_05";
		public int Priority => 200;

		public void Listen(Action action)
		{
			_action = action;
		}
		
		public bool IsActual(ScreenState state)
		{
			if (state != ScreenState.Gameplay)
			{
				return Disable();
			}

			// The cell is refreshed on every gameplay check, because OnMiss, Release and pull
			// completion read _selected instead of asking the container.
			_selected = _container.Selected();
			bool isActual = _selected != null && _selected.Thing != null && (_selected.Thing.Use == ThingUse.Hook || _selected.Thing.Use == ThingUse.MetalHook);
			
			if (isActual)
			{
				_arms.Draw(_selected.Thing.Uid, _selected.Thing.Use);
				UpdateAudioData(_selected.Thing.Uid.Uid);
			}

			return isActual;
		}

		public void Act()
		{
			_use = true;
			
			if (_hookDrop != null)
			{
				_hookDrop();
			}
		}

		private void OnDropHook()
		{
			_hookDrop -= OnDropHook;
		}

		private void OnPullHook()
		{
			_hookPull -= OnPullHook;
		}

		private void Take()
		{
			// _hook.Take returns the uids of the pickables on the hook. Every entry of each one is
			// added to the inventory and counted per resource, and also in a per-pickable total.
			string[] takeable = _hook.Take();

			foreach (string uid in takeable)
			{
				var entries = _pickables.Get(uid).GetEntries();

				int takableAmount = 0;

				foreach (var entry in entries)
				{
					takableAmount += entry.Count;
					_addItem.Fire(entry.Uid, entry.Count);
					_statisticsAdd.Fire("resource.collected." + entry.Uid, entry.Count);
				}

				_statisticsAdd.Fire("resource.collected.all",takableAmount);
			}

			// Experience is 10 per caught pickable, not per entry. Three pickables on the hook
			// give 30, and an empty hook gives none.
			int exp = 10 * takeable.Length;

			if (exp > 0)
			{
                _addExpirience.Fire(exp);
            }
		}

		public void OnCollide(double distance)
		{
			_state = State.Collide;
			PlayRandomActionAudio();
			
			_statisticsAdd.Fire("hook.dropDistance", distance);

			if(Tutorial.UITutorialView.IsStart)
			{
				_tutorialStepDone.Fire("HookDrop");
			}
		}

		public void OnMiss()
		{
			_state = State.None;
			_use = false;
			DisableHook();
			// DisableHook cleared the arms, so the held tool is redrawn here. The result of
			// _hook.Take is dropped, so nothing reaches the inventory on a miss.
			_arms.Draw(_selected.Thing.Uid, _selected.Thing.Use);
			_hook.Take();
		}

		private bool Disable()
		{
			// With nothing cached there is nothing to reset. The method always returns false, so
			// IsActual can return its result directly.
			if (_selected == null)
			{
				return false;
			}

			if (_selected.Thing != null && (_selected.Thing.Use == ThingUse.Hook || _selected.Thing.Use == ThingUse.MetalHook))
			{
				OnMiss();
			}

			_selected = null;

			return false;
		}

		private void OnSwimming(bool isSwim)
		{
			_isSwim = isSwim;

            // Entering water aborts any throw or pull at once and discards the hook's contents
            // without collecting them. Leaving water changes only the flag.
            if (_isSwim)
            {
                _state = State.None;
                _use = false;
                _hook.Take();
                _hook.HookDefaulState();
                DisableHook();
            } 
		}

		private void DisableHook()
		{
			_arms.Disable();
			
			// The belt bar is shown again only when out of water.
			if (!_isSwim)
			{
				_onHideBeltBar.Fire(false);
			}
		}

		public bool IsUse()
		{
			return _use;
		}

		public float Press()
		{
			_percent = 0;

			// Each press advances the state at most once. None starts a throw and hides the belt
			// bar. Collide starts the first pull. Pull fires the one-time pull delegate and enters
			// DoPull. DropDone and DoPull add no transition.
			if (_state == State.None)
			{
				_state = State.Drop;
				_hook.PressStart();
				_onHideBeltBar.Fire(true);
			}
			else if (_state == State.Collide)
			{
				_state = State.Pull;
				_hook.PressStart();
			}
			else if (_state == State.Pull)
			{
				if (_hookPull != null)
				{
					_hookPull();
				}
				_state = State.DoPull;
				_hook.PressStart();
			}

			_percent = _hook.Press();

			// The pull is complete once the drawer's value reaches zero or below. The items are
			// collected, the arms are redrawn, and the state becomes PullDone until the button is
			// released.
			if (_state == State.DoPull && _percent <= 0)
			{
				Take();
				PlayRandomOutAudio();
				DisableHook();
				
				_arms.Draw(_selected.Thing.Uid, _selected.Thing.Use);
				_state = State.PullDone;
			}

			return _percent;
		}

		public void Release()
		{
			if (_state == State.None)
			{
				return;
			}

			// Releasing after a wind-up casts: the arm animation runs and then calls the drawer's
			// Drop.
			if (_state == State.Drop)
			{
				_state = State.DropDone;
				PlayRandomInAudio();
				_arms.Use(_selected.Thing.Use, _hook.Drop);
			}
			else if (_state == State.DoPull && _percent > 0)
			{
				// Letting go mid-pull, with a value still above 0, stops pressing and returns to
				// Pull, so the next press resumes with DoPull.
				_hook.StopPress();
				_state = State.Pull;
			}
			else if (_state == State.PullDone && _percent <= 0.1f)
			{
				// After a completed pull, a release resets to None only if the value is at most
				// 0.1. Clearing _use then marks the tool as idle.
				_state = State.None;
				_use = false;
				_hook.StopPress();

				if(Tutorial.UITutorialView.IsStart)
				{
					_tutorialStepDone.Fire("HookPull");
				}
			}
		}

		public void NotActual()
		{
			Disable();
		}

		/// <summary>
		/// Collide is set only by the drawer's OnCollide callback; every other state changes on
		/// Press, Release, a miss or a reset.
		/// </summary>
		private enum State
		{
			None = 0,
			Drop = 1,
			DropDone = 2,
			Collide = 3,
			Pull = 4,
			DoPull = 5,
			PullDone = 6
		}
	}
}
