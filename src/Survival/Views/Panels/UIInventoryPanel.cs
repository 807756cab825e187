/*
 * Inventory screen panel that wires two drag-container displays, the backpack and the belt, plus
 * use, split and remove buttons to callbacks supplied by the caller. It also mirrors cell contents
 * into interactable components. Awake attaches one InteractableComponentInventory per inventory
 * cell, keyed by the thing's uid or, for an empty cell, its index. It attaches one per belt cell
 * keyed by a fixed name, then fires UpdateInterfaceTree. Refresh redraws both displays and re-keys
 * the inventory interactables. Button highlights show which actions apply to the current
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Containers;
using Containers.Models;
using DG.Tweening;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Other;
using Survival.Utilities;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using UpdateInterfaceTree = InteractableInterface.Signals.UpdateInterfaceTree;
using Object = UnityEngine.Object;

namespace Survival.Views.Panels {
    public class UIInventoryPanel: AbstractPanel {

        private IStorage _inventoryStorage;
        [SerializeField]
        private UIDragContainerDisplay _inventory;
        [SerializeField]
        private UIDragContainerDisplay _belt;
        [SerializeField]
        private Text _dublon;
        [SerializeField]
        private UISimpleButton _use;
        [SerializeField]
        private UISimpleButton _split;
        [SerializeField]
        private UISimpleButton _remove;
        [SerializeField]
        private UIElementHighlight _useButton;
        [SerializeField]
        private UIElementHighlight _splitButton;
        [SerializeField]
        private UIElementHighlight _removeButton;

        [Inject] InteractableSelecterInventory _selecterInventory;
        [Inject] UpdateInterfaceTree _interfaceTree;
        [Inject] DiContainer _di;
        
        List<InteractableComponentInventory> _interactableList = new List<InteractableComponentInventory>();

        private void Awake()
        {
            // Reparents the injected selector under this panel and puts it last so it draws above
            // the cells.
            _selecterInventory.transform.SetParent(transform, false);
            _selecterInventory.transform.SetAsLastSibling();
            
            // This reads _inventoryStorage, so SetInventory must run before Awake. The storage
            // needs at least as many cells as the display, and the belt needs at least two cells.
            int count = _inventory._cells.Count;
            for (int i = 0; i < count; i++)
            {
                var cell = _inventory._cells[i];
                var interactable = cell.gameObject.AddComponent<InteractableComponentInventory>();
                var cellInv = _inventoryStorage.Cells[i];
                // An empty cell is keyed by its index, so cell 3 with no thing gets "3". The
                // belt's second cell is passed as a shared transform target.
                interactable.Set(cellInv.Thing != null ? cellInv.Thing.Uid.Uid : i.ToString(), _belt._cells[1].transform);
                cell.ListenEndDrag(interactable.OnStart, target =>
                {
                    // Dropping onto any belt cell acts like clicking the interactable and then
                    // clears its selection.
                    if (_belt._cells.Any(f => f.gameObject == target))
                    {
                        interactable.OnClick();
                        interactable.Deselect();
                        interactable.IsSelected = false;
                    }
                });
                // Injected by hand because the component is added at runtime, outside the
                // container's scene injection.
                _di.Inject(interactable);
                _interactableList.Add(interactable);
            }

            count = _belt._cells.Count;
            for (int i = 0; i < count; i++)
            {
                var cell = _belt._cells[i];
                var interactable = cell.gameObject.AddComponent<InteractableComponentInventory>();
                  
                // Belt interactables are keyed "inventory0", "inventory1" and so on. They are not
                // kept in _interactableList, so Refresh never re-keys them.
                interactable.Set(string.Format("inventory{0}", i), _belt._cells[1].transform);
                _di.Inject(interactable);
            }
            
            _interfaceTree.Fire();
        }

        public void SetInventory(IStorage storage) {
            _inventoryStorage = storage;
            _inventory.Initialize(storage);
        }

        public void SetBelt(IStorage storage) {
            _belt.Initialize(storage);
        }

        public void Listen(Action<int, IStorage> onInventory, Action<int, IStorage> onInventoryDrag, Action<int, IStorage> onBelt, Action<int, IStorage> onBeltDrag, Action onUse, Action onSplit, Action onRemove, UIDragItem dragItem) {
            _inventory.Listen(onInventory, onInventoryDrag, dragItem);
            _belt.Listen(onBelt, onBeltDrag, dragItem);
            _use.Listen(onUse);
            _split.Listen(onSplit);
            _remove.Listen(onRemove);
        }

        public override void Unlisten() {
            _inventory.Unlisten();
            _belt.Unlisten();
            _use.Unlisten();
            _split.Unlisten();
            _remove.Unlisten();
        }

        public void SetDublon(int count) {
            _dublon.text = count.ToString();
        }

        public void Refresh() {
            Debug.Log("[Inventory] <color=green>Refresh</color>");
            _belt.Refresh();
            _inventory.Refresh();
            RefreshInteractable();
        }

        private void RefreshInteractable()
        {
            int count = _interactableList.Count;
            for (int i = 0; i < count; i++)
            {
                var cell = _inventoryStorage.Cells[i];
                // Re-keys by list position, which matches the storage cell index because Awake
                // added the interactables in cell order.
                _interactableList[i].Set(cell.Thing != null ? cell.Thing.Uid.Uid : i.ToString(), _belt._cells[1].transform);
            }
            
            _interfaceTree.Fire();
        }

        public void SetUse(bool actual) {
            if (actual) _useButton.SetHighlight();
            else _useButton.SetDefault();
        }

        public void SetSplit(bool actual) {
            if (actual) _splitButton.SetHighlight();
            else _splitButton.SetDefault();
        }

        public void SetRemove(bool actual) {
            if (actual) _removeButton.SetHighlight();
            else _removeButton.SetDefault();
        }

        /// <summary>
        /// Resets all three button highlights and leaves the cell selection untouched.
        /// </summary>
        public void Deselect() {
            _useButton.SetDefault();
            _splitButton.SetDefault();
            _removeButton.SetDefault();
        }
    }
}
