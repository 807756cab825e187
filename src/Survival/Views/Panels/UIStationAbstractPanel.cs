/*
 * Base panel for station windows: it keeps named cell containers, builds one cell widget per
 * storage slot, and mirrors storage contents and recipe ingredients onto those cells. The storage
 * uid text before the first dot selects the container. ContainerListen builds that container's
 * cells, and Refresh and ContainerUnlisten look the container up the same way. OpenCraftWindow
 * always uses the "Input" container. ContainerListen must run first for a container, because the
 * other methods read the Cells and Interactable arrays it creates. Building cells and showing a
 * recipe both fire the interface-tree update.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Containers;
using Containers.Models;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Survival.Models;
using Survival.Widgets;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

namespace Survival.Views.Panels
{
    public abstract class UIStationAbstractPanel : AbstractPanel
    {
        [SerializeField] protected UIDragItemCell _cellInputPrefab;
        [SerializeField] protected UIDragContainerDisplay _gridInput;

        [Header("----- Other Setting ------")]
        [SerializeField]
        private Text _headerLabel;

        [SerializeField] protected Text _timeLable;

        [SerializeField]
        protected UISimpleInteractableButton _advertise;

        [Inject] private DiContainer _di;
        [Inject] private UpdateInterfaceTree _updateInterfaceTree;

        private UIDragItem _dragItem;

        /// <summary>
        /// Keyed by the storage uid prefix; subclasses add entries by overriding ContainerRegister.
        /// </summary>
        protected Dictionary<string, Container> _containers = new Dictionary<string, Container>();

        protected UIStationAbstractPanel()
        {
        }

        private void Awake()
        {
            // Registering in Awake means the containers exist before any listen or refresh call
            // reaches the panel.
            ContainerRegister();
        }

        public virtual void ContainerRegister()
        {
            // Dictionary.Add throws on a duplicate key, so an override that calls the base method
            // must not add "Input" again.
            _containers.Add("Input", new Container(_cellInputPrefab, _gridInput));
        }

        /// <summary>
        /// Stores the drag item that ContainerListen hands to each cell it creates, so call this
        /// first.
        /// </summary>
        protected void Listen(string headerLable, Action onCollect, UIDragItem dragItem)
        {
            _dragItem = dragItem;
            _headerLabel.text = headerLable;

            _advertise.Listen(onCollect);
        }

        public void SetActiveCollect(bool active)
        {
            if (active)
            {
                _advertise.SetSpriteActive();
            }
            else
            {
                _advertise.SetSpriteDeactive();
            }
        }

        /// <summary>
        /// Cell i shows ingredient i of the recipe, and cells past the recipe's Consume length are
        /// hidden; a null recipe hides every input cell. With 4 cells and 2 ingredients, cells 0–1
        /// show icon and amount and cells 2–3 are hidden. The interactable of each shown cell gets
        /// the uid "Input" plus the ingredient's thing uid.
        /// </summary>
        public virtual void OpenCraftWindow(StationRecipe reciept)
        {
            var container = GetConteiner("Input");

            for (int i = 0, count = container.Cells.Length; i < count; i++)
            {
                var cell = container.Cells[i];
                var interactable = container.Interactable[i];

                if (reciept != null && i < reciept.Consume.Length)
                {
                    var ingredient = reciept.Consume[i];

                    if (!cell.gameObject.activeSelf)
                    {
                        cell.gameObject.SetActive(true);
                    }

                    Debug.Log("[Station] Set background");
                    cell.SetBackground(ingredient.Item.Icon, ingredient.Amount.ToString());
                    interactable.SetComponentUid("Input" + ingredient.Thing.Uid);
                }
                else
                {
                    cell.gameObject.SetActive(false);
                }
            }

            _updateInterfaceTree.Fire();
        }

        public override void Unlisten()
        {
           _advertise.Unlisten();
        }

        public virtual void Refresh(IStorage storage)
        {
            // Only the text before the first dot picks the container, so "Input.3" uses "Input".
            // The method returns quietly for unknown keys and for containers whose cells were
            // released.
            var key = storage.Uid.Split(new[] {'.'}, StringSplitOptions.RemoveEmptyEntries)[0];
            var container = GetConteiner(key);

            if (container == null || container.Cells == null) return;

            // The loop stops at the shorter of the two arrays, leaving extra storage cells or
            // extra widgets untouched.
            for (var index = 0; index < storage.Cells.Length && index < container.Cells.Length; index++)
            {
                Refresh(storage.Cells[index], container.Cells[index]);
            }
        }

        /// <summary>
        /// An empty cell clears its widget. A filled cell shows icon and quantity and mirrors the
        /// cell's selection flag.
        /// </summary>
        private static void Refresh(Cell cell, UIDragItemCell widget)
        {
            if (cell.Thing == null)
            {
                widget.Clear();
            }
            else
            {
                widget.Set(cell.Thing.Icon, cell.Quantity.ToString());

                if (cell.Selected)
                {
                    widget.Select();
                }
                else
                {
                    widget.Deselect();
                }
            }
        }

        public virtual void Set(long time)
        {
            _timeLable.text = Format(time);
        }

        /// <summary>
        /// Turns seconds into "m:ss", or into plain seconds when under a minute: 125 gives "2:05"
        /// and 45 gives "45".
        /// </summary>
        protected virtual string Format(long time)
        {
            var minute = time / 60;
            var seconds = time % 60;

            return minute == 0
                ? seconds.ToString()
                : $"{minute}:{(seconds < 10 ? "0" + seconds : seconds.ToString())}";
        }

        public virtual void ContainerListen(Action<int, IStorage> onClick, Action<int, IStorage> onDrag,
            IStorage storage)
        {
            var key = storage.Uid.Split('.')[0];
            var container = GetConteiner(key);

            var size = storage.Cells.Length;
            // Replaces any previous arrays. For each storage slot it creates one prefab instance
            // under the container's grid and adds one station-input interactable to it.
            container.Cells = new UIDragItemCell[size];

            container.Interactable = new InteractableComponentStationInput[size];

            for (var index = 0; index < size; index++)
            {
                var cell = Object.Instantiate(container.CellPrefab, container.CellsGrid.transform);
                var ui = cell.GetComponent<UIDragItemCell>();

                var interactable = cell.gameObject.AddComponent<InteractableComponentStationInput>();

                // AddComponent does not run Zenject injection, so the new interactable is injected
                // by hand.
                _di.Inject(interactable);

                // The first uid is the slot index; OpenCraftWindow later overwrites it for cells
                // that show ingredients.
                interactable.SetComponentUid(index.ToString());
                ui.Listen(index, onClick, onDrag, _dragItem, storage);
                container.Cells[index] = ui;

                container.Interactable[index] = interactable;
            }

            _updateInterfaceTree.Fire();
        }

        /// <summary>
        /// Destroys every cell widget and sets Cells to null, so Refresh skips this container until
        /// ContainerListen builds it again; the Interactable array keeps its old entries.
        /// </summary>
        public virtual void ContainerUnlisten(IStorage storage)
        {
            var key = storage.Uid.Split(new[] {'.'}, StringSplitOptions.RemoveEmptyEntries)[0];
            var container = GetConteiner(key);

            foreach (var cell in container.Cells)
            {
                cell.Unlisten();
                Object.Destroy(cell.gameObject);
            }

            container.Cells = null;
        }

        protected Container GetConteiner(string uid)
        {
            // Returns null for unregistered keys instead of throwing.
            return !_containers.ContainsKey(uid) ? null : _containers[uid];
        }

        /// <summary>
        /// Pairs a cell prefab and grid with the widgets and interactables built from them. The
        /// private parameterless constructor leaves only the prefab-and-grid one usable from
        /// outside.
        /// </summary>
        protected class Container
        {
            public UIDragItemCell CellPrefab;

            public UIDragItemCell[] Cells;

            public InteractableComponentStationInput[] Interactable;

            public UIDragContainerDisplay CellsGrid;

            private Container()
            {
            }

            public Container(UIDragItemCell cellPrefab, UIDragContainerDisplay cellsGrid)
            {
                CellPrefab = cellPrefab;
                CellsGrid = cellsGrid;
            }
        }
    }
}
