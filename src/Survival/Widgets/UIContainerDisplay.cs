/*
 * Shows an IStorage as a grid of pooled UIItemCell views. Initialize builds one active cell per
 * storage slot, reusing inactive cells before it instantiates new ones through Zenject. Refresh
 * copies each slot's icon, quantity and selection to the view with the same index. Listen hands
 * every pooled cell its list index and the click callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Helpers;
using Containers;
using UnityEngine;
using Zenject;

namespace Survival.Widgets
{
    public class UIContainerDisplay : MonoBehaviour
    {
        [SerializeField] private UIItemCell _prefab;

        public readonly List<UIItemCell> _cells = new List<UIItemCell>();

        private IStorage _storage;

        [Inject] private DiContainer _di;

        private Transform _container;

        public void Initialize(IStorage storage)
        {
            _storage = storage;
            _container = transform;
            Build(storage.Length);
        }

        /// <summary>
        /// Every cell is deactivated first, and Get then takes inactive cells in list order, so the
        /// first count entries of _cells end up active and line up with the storage indices.
        /// Example: shrinking from 6 slots to 4 leaves entries 4 and 5 inactive, and growing to 8
        /// creates two more.
        /// </summary>
        private void Build(int count)
        {
            foreach (var c in _cells)
            {
                c.Deactivate();
            }

            for (var i = 0; i < count; i++)
            {
                var cell = Get();
                cell.Clear();
                cell.Activate();
            }
        }

        private UIItemCell Get()
        {
            return _cells.FirstOrDefault(x => !x.gameObject.activeSelf) ?? Create();
        }

        private UIItemCell Create()
        {
            var item = Instantiate(_prefab, _container, false).GetComponent<UIItemCell>();
            _di.InjectGameObject(item.gameObject);
            _cells.Add(item);
            return item;
        }

        /// <summary>
        /// Indexes _cells by slot index, so Initialize must have run and the pool must hold at
        /// least as many cells as the storage has slots.
        /// </summary>
        public void Refresh()
        {
            for (var i = 0; i < _storage.Cells.Length; i++)
            {
                var cell = _storage.Cells[i];
                var view = _cells[i];
                if (cell.Thing == null)
                {
                    view.Clear();
                    view.Deselect();
                    continue;
                }
                
                view.Set(cell.Thing.Icon, cell.Quantity.ToString());
                if (cell.Selected)
                {
                    view.Select();
                }
                else
                {
                    view.Deselect();
                }
            }
        }

        /// <summary>
        /// Inactive pooled cells also receive an index and the callback.
        /// </summary>
        public void Listen(Action<int> onClick)
        {
            for (var i = 0; i < _cells.Count; i++)
            {
                _cells[i].Listen(i, onClick);
            }
        }

        public void Unlisten()
        {
            foreach (var cell in _cells)
            {
                cell.Unlisten();
            }
        }
    }
}
