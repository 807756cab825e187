/*
 * Presents the backpack and belt storages in one inventory panel: the constructor binds both
 * storages to the view and Attach redraws it at once. Unlisten removes the view refresh and both
 * storages from the SelectionManager and fires the pause signal with false so play resumes.
 * Refresh enables use, split and remove actions from the selected cell, or deselects when nothing
 * is held.
 */
using Containers.Controllers;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views.Panels;
using UnityEngine;
using Zenject;
using Containers;
using Containers.Models;
using Survival.Models;
using Survival.Widgets;
using Things;
using Things.Enums;
using Things.Models;

namespace Survival.Windows.Panels
{
    public class InventoryManager : IBackpack
    {
        private readonly UIInventoryPanel _view;
        private readonly IStorage _inventory;
        private readonly IStorage _belt;
		private readonly SelectionManager _selection;
		private readonly Pause _onPause;
        private readonly SaveGameManager _save;

        /// <summary>
        /// The backpack storage arrives as the inventory parameter, bound under the "backpack" id.
        /// </summary>
        [Inject]
        public InventoryManager(UIInventoryPanel view,[Inject(Id = "belt")] IStorage belt, [Inject(Id = "backpack")] IStorage inventory,
            SelectionManager selection, 
			Pause onPause,	SaveGameManager save)
        {
            _view = view;
            _belt = belt;
            _inventory = inventory;
			_selection = selection;
			_onPause = onPause;
            _save = save;
            _view.SetBelt(_belt);
            _view.SetInventory(_inventory);
        }

        public string Uid { get { return "Inventory"; } }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _view.Refresh();
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
        }

        public void Unlisten()
        {
            _selection.Unlisten(_view.Refresh);
            _selection.Unregister(_belt, _inventory);
            _view.Unlisten();
			_onPause.Fire(false);
        }

        private void OnBelt(int index)
        {
            _selection.OnClick(index, _belt);
        }

        private void OnInventory(int index)
        {
            _selection.OnClick(index, _inventory);
        }

        private void Refresh()
        {
			_view.Refresh();
			// Actions follow the selection manager's current cell, which may belong to either
			// storage.
			var cell = _selection.Selected;
			if (cell != null && cell.Thing != null) {
				_view.SetUse(_selection.IsActual());
				// Splitting needs at least two items in the cell; a quantity of 1 disables it.
				_view.SetSplit(cell.Quantity > 1);
				_view.SetRemove(cell.Thing.IsDesctructable);
			}
			else {
				_view.Deselect();
			}
        }
    }
}
