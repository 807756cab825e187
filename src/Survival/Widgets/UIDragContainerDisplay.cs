/*
 * Lays out the same pooled cells as the plain container display, but each UIDragItemCell also gets
 * a drag callback, the shared UIDragItem and the storage it belongs to, so clicks and drags report
 * both the slot index and its IStorage. Initialize builds one active cell per slot and reuses
 * inactive cells before it instantiates new ones through Zenject.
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
    public class UIDragContainerDisplay : MonoBehaviour
    {
        [SerializeField] private UIDragItemCell _prefab;

        public readonly List<UIDragItemCell> _cells = new List<UIDragItemCell>();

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
        /// Deactivating everything first and then picking inactive cells in list order keeps the
        /// first count entries active and aligned with the storage indices. Example: going from 6
        /// slots to 4 leaves entries 4 and 5 inactive.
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

        private UIDragItemCell Get()
        {
            return _cells.FirstOrDefault(x => !x.gameObject.activeSelf) ?? Create();
        }

        private UIDragItemCell Create()
        {
            var item = Instantiate(_prefab, _container, false).GetComponent<UIDragItemCell>();
            _di.InjectGameObject(item.gameObject);
            _cells.Add(item);
            return item;
        }

        /// <summary>
        /// Reads _storage and indexes _cells by slot, so Initialize must run first and the pool
        /// must be at least as large as the storage.
        /// </summary>
        public void Refresh()
        {
            for (var i = 0; i < _storage.Cells.Length; i++)
            {
                var cell = _storage.Cells[i];
                if (cell.Thing == null)
                {
                    _cells[i].Clear();
                }
                else
                {
                    _cells[i].Set(cell.Thing.Icon, cell.Quantity.ToString());
                    if (cell.Selected)
                    {
                        _cells[i].Select();
                    }
                    else
                    {
                        _cells[i].Deselect();
                    }
                }
            }
        }

        /// <summary>
        /// Passes _storage to every cell, so this call must follow Initialize. Inactive pooled
        /// cells receive the callbacks too.
        /// </summary>
        public void Listen(Action<int, IStorage> onClick, Action<int, IStorage> onDrag, UIDragItem dragItem)
        {
            for (var i = 0; i < _cells.Count; i++)
            {
                _cells[i].Listen(i, onClick, onDrag, dragItem, _storage);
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
