/*
 * Keeps one cell selection across the storage containers registered with it and applies inventory
 * gestures to it. A click selects, a drag swaps or combines into another cell, a split halves a
 * stack into an empty cell, remove clears a destructible item, and use runs the highest-priority
 * activity. Two predicate lists gate these moves, one for selecting or targeting cells and one for
 * where items may be put. Registered actions are called to redraw; Refresh also clears container
 * highlights first, while Redraw only notifies.
 */
using System.Collections.Generic;
using System.Linq;
using Containers;
using Containers.Controllers;
using Containers.Models;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;

namespace Survival.Controllers
{
    using Things.Models;

    public class SelectionManager
    {
        private readonly List<IActivity>     _activities;
        private readonly ContainersFactory   _factory;
        private readonly List<CellContainer> _containers = new List<CellContainer>();
        private readonly List<System.Action> _listeners  = new List<System.Action>();

        private readonly List<System.Func<Cell, int, CellContainer, bool>>  _filters = new
            List<System.Func<Cell, int, CellContainer, bool>>();

        private readonly List<System.Func<Cell, int, CellContainer, bool>>  _putFilter = new
            List<System.Func<Cell, int, CellContainer, bool>>();

        public SelectionManager(List<IActivity> activities, ItemCrafted onItemCrafted, ContainersFactory factory)
        {
            _activities = activities;
            _factory    = factory;
            onItemCrafted.Listen(Refresh);

            // Sorted by descending Priority so OnUse and IsActual meet the highest-priority
            // activity first.
            _activities.Sort((a, b) => -a.Priority.CompareTo(b.Priority));
        }

        private Cell GetSelected()
        {
            // Side effect: SelectedContainer is set to each container visited, stopping at the
            // first one with a selected cell. Afterwards it points at that container, or at the
            // last one if none has a selection.
            return _containers
                  .Select(container =>
                   {
                       SelectedContainer = container;
                       return container.Selected();
                   })
                  .FirstOrDefault(c => c != null);
        }

        public Cell Selected { get; private set; }

        public CellContainer SelectedContainer { get; private set; }

        /// <summary>
        /// Returns the last empty cell across all containers that passes the put filter for the
        /// given cell, or null when none does.
        /// </summary>
        private Cell GetEmpty(Cell selected)
        {
            Cell empty = null;
            foreach (var container in _containers)
            {
                var cells = container.Storage.Cells;
                for (int j = 0; j < cells.Length; j++)
                {
                    if (cells[j].IsEmpty())
                    {
                        if (PutFilter(selected, j, container))
                        {
                            empty = cells[j];
                        }
                    }
                }
            }
            return empty;
        }

        /// <summary>
        /// Position of the first selected cell in SelectedContainer, or -1 when there is none.
        /// </summary>
        private int GetSelectedIndex()
        {
            var index = -1;
            if (SelectedContainer != null)
            {
                foreach (var cell in SelectedContainer.Storage.Cells)
                {
                    index++;
                    if (cell.Selected) return index;
                }
            }
            return -1;
        }

        public void Register(params IStorage[] storages)
        {
            foreach (var storage in storages)
            {
                _containers.Add(_factory.Cell(storage));
            }
        }

        /// <summary>
        /// Bool cell change
        /// </summary>
        public void Filter(System.Func<Cell, int, CellContainer, bool> filter)
        {
            _filters.Add(filter);
        }

        public void Unfilter(System.Func<Cell, int, CellContainer, bool> filter)
        {
            _filters.Remove(filter);
        }

        /// <summary>
        /// Bool cell put
        /// </summary>
        public void PutFilter(System.Func<Cell, int, CellContainer, bool> filter)
        {
            _putFilter.Add(filter);
        }

        public void PutUnfilter(System.Func<Cell, int, CellContainer, bool> filter)
        {
            _putFilter.Remove(filter);
        }

        public void Unregister(params IStorage[] storages)
        {
            foreach (var storage in storages)
            {
                // Get uses Single, so this throws unless exactly one registered container has the
                // storage's uid. Deselect runs before removal to clear its highlight.
                var container = Get(storage);
                container.Deselect();
                _containers.Remove(container);
            }
        }

        public void Listen(params System.Action[] refresh)
        {
            _listeners.AddRange(refresh);
        }

        public void Unlisten(params System.Action[] refresh)
        {
            foreach (var action in refresh)
            {
                _listeners.Remove(action);
            }
        }

        private CellContainer Get(IStorage storage)
        {
            return _containers.Single(x => x.Storage.Uid == storage.Uid);
        }

        public void OnClick(int index, IStorage storage)
        {
            var container = Get(storage);

            // A rejected click clears an existing selection and stops; with nothing selected it
            // carries on.
            if (!Filter(Selected, index, container))
            {
                if (Selected != null)
                {
                    Deselect();
                    return;
                }
            }
            if (Selected != null)
            {
                Deselect();
            }

            var selected = GetSelected();
            // A new selection is made only when no container reports a selected cell holding a
            // thing. Selected is read back from the containers, then SelectedContainer is set to
            // the clicked one, overriding GetSelected's side effect.
            if (selected == null || selected.Thing == null)
            {
                container.Select(index);
                Selected          = GetSelected();
                SelectedContainer = container;
            }
            Redraw();
        }

        public void OnDrag(int index, IStorage storage)
        {
            var container = Get(storage);

            // The target is checked against the selection filter first, and a rejection drops the
            // selection.
            if (!Filter(Selected, index, container))
            {
                Deselect();
                return;
            }
            container.Deselect();
            var cell = storage.Cells[index];
            if (Selected != null)
            {
                // The put filter receives the target cell and index but the source container.
                if (!PutFilter(cell, index, SelectedContainer))
                {
                    Deselect();
                    return;
                }
                container.SwapOrCombine(index, Selected);
                if (SelectedContainer != null)
                {
                    // Fires a change on the source storage after the swap.
                    SelectedContainer.Storage.Fire();
                }

                Deselect();
            }

            Redraw();
        }

        public void OnUse()
        {
            var item = GetSelected();
            if (item != null)
            {
                // Only the first activity that is actual for the backpack acts.
                foreach (var activity in _activities)
                {
                    if (activity.IsActual(ScreenState.Backpack))
                    {
                        activity.Act();
                        Redraw();
                        break;
                    }
                }
            }
        }

        public void OnSplit()
        {
            var item = GetSelected();
            if (item != null && item.Quantity > 1)
            {
                var index = GetSelectedIndex();
                if (!Filter(Selected, index, SelectedContainer))
                {
                    Deselect();
                    return;
                }
                // Integer halving moves the smaller half: a stack of 5 moves 2 and keeps 3. With
                // no permitted empty cell, nothing changes.
                var split = item.Quantity / 2;
                var empty  = GetEmpty(item);
                if (empty != null)
                {
                    item.Remove(split);
                    empty.Put(item.Thing, split);
                }
            }
            // Refresh runs even when nothing was split; it clears highlights but not the Selected
            // property.
            Refresh();
        }

        public void OnRemove()
        {
            var item = GetSelected();
            if (item != null && item.Thing != null && item.Thing.IsDesctructable)
            {
                item.Reset();
                // SelectedContainer was just set by GetSelected to the container holding the item.
                SelectedContainer.Storage.Fire();
            }
            Refresh();
        }

        public bool IsActual()
        {
            foreach (var activity in _activities)
            {
                if (activity.IsActual(ScreenState.Backpack))
                {
                    // A Priority of -9999 or less counts as not actual.
                    return activity.Priority > -9999;
                }
            }

            return false;
        }

        public void Deselect()
        {
            Selected = null;
            if (SelectedContainer != null)
            {
                SelectedContainer.Deselect();
                SelectedContainer = null;
            }
            Refresh();
        }

        private void Redraw()
        {
            foreach (var action in _listeners)
            {
                action();
            }
        }

        public void Refresh()
        {
            foreach (var container in _containers)
            {
                container.Deselect();
            }
            Redraw();
        }

        private bool PutFilter(Cell cell, int index, CellContainer container)
        {
            // An empty list allows everything; otherwise any single filter returning true allows.
            return _putFilter.Count == 0 || _putFilter.Any(filter => filter(cell, index, container));
        }

        private bool Filter(Cell cell, int index, CellContainer container)
        {
            return _filters.Count == 0 || _filters.Any(filter => filter(cell, index, container));
        }
    }
}
