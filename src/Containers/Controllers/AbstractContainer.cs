/*
 * Base for containers wrapping an IStorage and the item database; it answers content queries,
 * finds the first empty cell and forwards change listeners to the storage.
 */
using System;
using System.Linq;
using Containers.Models;
using Things.Models;
using Zenject;

namespace Containers.Controllers
{
    public abstract class AbstractContainer
    {
        public readonly IStorage Storage;
        protected readonly Items _database;

        [Inject]
        protected AbstractContainer(IStorage storage, Items database)
        {
            Storage = storage;
            _database = database;
        }

        public Cell Selected()
        {
            return Storage.Selected;
        }

        public bool Contains(ThingType value)
        {
            // Item.None never counts as contained.
            return !value.Is(Item.None) && Storage.Cells.Any(t => t.Contains(value));
        }

        public bool Contains(string value)
        {
            // Null, empty and the literal "null" never count as contained.
            return !string.IsNullOrEmpty(value) && value != "null" && Storage.Cells.Any(t => t.Contains(value));
        }

        public void Clear()
        {
            Storage.Clear();
        }

        /// <summary>
        /// Index of the first empty cell, or -1 when all are occupied or there are no cells.
        /// </summary>
        public int Empty()
        {
            var index = -1;
            foreach (var cell in Storage.Cells)
            {
                index++;
                if (cell.IsEmpty())
                {
                    return index;
                }
            }

            return -1;
        }

        /// <summary>
        /// Clears the flag only; unlike CellContainer.Deselect(int) it does not call Storage.Fire.
        /// </summary>
        public void Deselect()
        {
            var selected = Storage.Selected;
            if (selected != null)
            {
                selected.Selected = false;
            }
        }

        public void Listen(Action callback)
        {
            Storage.Listen(callback);
        }

        public void Unlisten(Action callback)
        {
            Storage.Unlisten(callback);
        }
    }
}
