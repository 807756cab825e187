/*
 * Shows the fishing bobber HUD and reports the player's click result. OnFishing starts one bobber
 * per cast, with a separate animation while the player is still in first-fishing mode. A click or
 * starting to swim ends the bobber. The outcome goes to OnClickAction, which does nothing unless
 * replaced.
 */
using System;
using Acme.Gui.Interfaces;
using Save.Models;
using Statistics;
using Survival.Activities;
using Survival.Controllers;
using Survival.Signals;
using UnityEngine;

namespace Survival.Windows.Panels
{
    public class HudFishingBobber : IHud
    {
        private readonly UIFishingBobber _view;
        private readonly Survival.Signals.Swimming _onSwimming;
        private readonly Fishing _fishing;
        private bool _isFishing;
        private bool _firstFishing;
        private PlayerJson _playerJson;

        public Action<bool> OnClickAction = (a) => { };

        public HudFishingBobber(UIFishingBobber view, Survival.Signals.Swimming onSwimming, StatisticsManager statisticsManager)
        {
            _view = view;
            _onSwimming = onSwimming;
            
            // First-fishing mode applies while fewer than two fish have been caught; the count is
            // read once from statistics, at construction.
            if ((int)statisticsManager.Get("player.fishCaught") < 2)
            {
                _firstFishing = true;
            }
        }

        public string Uid { get { return $"FishingBobber"; } }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _view.Listen(OnClick);
            _onSwimming.Listen(OnSwimming);
        }

        private void OnSwimming(bool isSwim)
        { 
            if(isSwim)
                Deactivate();
        }

        public void Deactivate()
        {
            _isFishing = false;
            _view.Deactivate();
        }

        public void OnFishing()
        {
            // Calls while a bobber is already active are ignored until a click or Deactivate
            // clears _isFishing.
            if (!_isFishing)
            {
                _isFishing = true;
                if (!_firstFishing)
                {
                    _view.Activate();
                    _view.StartAnimate();
                }
                else
                {
                    _view.Activate();
                    _view.FirstFishingAnimate();
                }
            
            }
        }

        /// <summary>
        /// Forwards an external action press to the view as a click.
        /// </summary>
        public void Act()
        {
            _view.OnClick();
        }

        private void OnClick(bool result)
        {
            _isFishing = false;
            OnClickAction.Invoke(result);
            // Only a successful result ends first-fishing mode; after a failed one, the next cast
            // still uses the first-time animation.
            if (result && _firstFishing)
            {
                _firstFishing = false;
            }
        }

        public void Unlisten()
        {
            // Deactivate runs first, so the bobber is hidden and the flag cleared before the
            // signals are dropped.
            Deactivate();
            _view.Unlisten();
            _onSwimming.Unlisten(OnSwimming);
        }
    }
}
