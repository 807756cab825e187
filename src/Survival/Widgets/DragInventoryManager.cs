/*
 * Controller for the drag-and-drop inventory screen. It binds the injected belt and backpack
 * storages to the panel and routes clicks and drags in either one to the shared SelectionManager.
 * Listen and Unlisten must be paired, since they register and unregister the storages, subscribe
 * and unsubscribe Refresh, and fire the Pause signal with true and then false. Whenever
 * SelectionManager invokes the registered callback, Refresh redraws the panel and highlights the
 * buttons whose actions apply.
 */
using Acme.Gui.Interfaces;
using Containers;
using Survival.Controllers;
using Survival.Interfaces;
using Survival.Signals;
using Survival.Views.Panels;
using UnityEngine;
using Zenject;

namespace Survival.Widgets {
    public class DragInventoryManager: IBackpack, IPanel {
        [Inject]
        public DragInventoryManager(UIInventoryPanel view, [Inject(Id = "belt")] IStorage belt, [Inject(Id = "backpack")] IStorage inventory, SelectionManager selection, Pause onPause, UIDragItem dragItem, SaveGameManager save) {
            _view = view;
            _belt = belt;
            _inventory = inventory;
            _selection = selection;
            _onPause = onPause;
            _dragItem = dragItem;
            _save = save;

            // UIInventoryPanel.Awake reads the backpack storage that is set here.
            _view.SetBelt(_belt);
            _view.SetInventory(_inventory);
        }

        public string Uid {
            get { return "DragInventory"; }
        }

        public void Attach(Transform parent) {
            _view.Attach(parent);
        }

        public void Detach() {
            _view.Detach();
        }

        public void Listen() {
            _selection.Listen(Refresh);
            _selection.Register(_belt, _inventory);
            _view.Listen(OnInventoryClick, OnInventoryDrag, OnBeltClick, OnBeltDrag, _selection.OnUse, _selection.OnSplit, _selection.OnRemove, _dragItem);
            // The Dublon count is read from the saved player only when the screen opens.
            _view.SetDublon(_save.GetPlayer().Dublon);
            // Each opening of the screen starts with nothing selected.
            _selection.Deselect();
            _onPause.Fire(true);
        }

        public void Unlisten() {
            _selection.Unlisten(Refresh);
            _selection.Unregister(_belt, _inventory);
            _view.Unlisten();
            _onPause.Fire(false);
        }

        private void OnBeltClick(int index, IStorage storage) {
            _selection.OnClick(index, storage);
        }

        private void OnInventoryClick(int index, IStorage storage) {
            _selection.OnClick(index, storage);
        }

        private void OnBeltDrag(int index, IStorage storage) {
            _selection.OnDrag(index, storage);
        }

        private void OnInventoryDrag(int index, IStorage storage) {
            _selection.OnDrag(index, storage);
        }

        private void Refresh() {
            _view.Refresh();
            var cell = _selection.Selected;
            if (cell != null && cell.Thing != null) {
                _view.SetUse(_selection.IsActual());
                // Split applies only to stacks of two or more, and remove applies only to things
                // flagged as destructible.
                _view.SetSplit(cell.Quantity > 1);
                _view.SetRemove(cell.Thing.IsDesctructable);
            } else {
                // An empty or missing selection clears the highlights and turns every action off.
                _view.Deselect();
                _view.SetUse(false);
                _view.SetSplit(false);
                _view.SetRemove(false);
            }
        }

        private readonly UIInventoryPanel _view;
        private readonly IStorage         _inventory;
        private readonly IStorage         _belt;
        private readonly SelectionManager _selection;
        private readonly Pause            _onPause;
        private readonly UIDragItem       _dragItem;
        private readonly SaveGameManager  _save;
    }
}
