/*
 * Keeps the HUD belt bar in step with the belt storage and remembers which slot is selected. Pause
 * and swimming flags are tracked from the constructor onward, so they stay current even while the
 * panel isn't listening. On Listen, unless the game is paused or the player is swimming, it shows
 * the belt and reselects the last slot, which starts at slot 0.
 */
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Containers;
using Containers.Controllers;
using Spreadsheets.Stepables;
using Survival.Signals;
using Survival.Views.Panels;
using UnityEngine;

namespace Survival.Windows.Panels
{
    public class HudBeltManager : IHud, IStepable
    {
        private readonly UIHudBeltPanel _view;
        private readonly CellContainer _belt;
        private readonly HideBeltBar _onHideBeltBar;
        private readonly Pause _onPause;
        private readonly Swimming _onSwimming;
        private bool _isPause;
        private bool _isSwim;
        private int _itemSelected;
        private bool _initialized;

        public HudBeltManager(UIHudBeltPanel view, CellContainer belt, HideBeltBar onHideBeltBar, Pause onPause, Swimming onSwimming)
        {
            _view = view;
            _belt = belt;
            _onHideBeltBar = onHideBeltBar;
            _onPause = onPause;
            _onSwimming = onSwimming;

            // The view is bound to the belt storage once, at construction, and these signal
            // subscriptions are never removed here.
            _view.Initialize(_belt.Storage);
            _onPause.Listen((b) =>
            {
                _isPause = b;
            });

            _onSwimming.Listen((b) =>
            {
                _isSwim = b;
            });
        }

        public string Uid { get { return $"Belt"; } }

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
            Debug.Log($"[HudBeltManager] <color=red>Listen</color>");
            _onHideBeltBar.Listen(_view.OnHideBeltBar);
            _belt.Storage.Listen(Refresh);
            _view.Listen(OnBelt);
            // While paused or swimming, the belt stays as it is and no slot is reselected.
            if (_isPause)
                return;
            if (_isSwim)
                return;
            _onHideBeltBar.Fire(false);
            OnBelt(_itemSelected);
        }

        private void Refresh()
        {
            _view.Refresh();
        }

        public void Unlisten()
        {
            Debug.Log($"[HudBeltManager] <color=red>Unlisten</color>");
            _belt.Storage.Unlisten(Refresh);
            _onHideBeltBar.Unlisten(_view.OnHideBeltBar);
            _view.Unlisten();
            _initialized = false;
        }

        private void OnBelt(int index)
        {
            // Marks the belt as in use, which keeps IsPaused false until Unlisten clears the mark.
            _initialized = true;
            _itemSelected = index;
            _belt.Deselect();
            _belt.Select(index);
        }

        public void Step()
        {
        }
		 
		/// <summary>
		/// Counts as paused only when the view is inactive and no slot has been chosen since the
		/// last Unlisten.
		/// </summary>
		public bool IsPaused { get { return !_view.gameObject.activeInHierarchy && !_initialized; } }
	}


}
