/*
 * Drives the equipment side of the inventory screen: it binds the injected equipment storage to
 * its panel, and while listening it hooks the shared SelectionManager with a refresh callback, the
 * equipment storage and two filters that tie slots 0 to 3 to hat, cape, pants and boots. Clicks
 * and drags from the panel are routed to the selection manager, always against the equipment
 * storage, and each selection refresh redraws the player's level, health, hunger and thirst.
 * Listen and Unlisten add and remove the same hooks, so calls should come in pairs.
 */
using Containers;
using Containers.Controllers;
using Containers.Models;
using Survival.Controllers;
using Survival.Models;
using Survival.Views.Panels;
using Survival.Widgets;
using Things.Enums;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    public class InventoryInfoManager : IBackpack
    {
        private readonly UIInventoryInfoPanel _view;
        private readonly SaveGameManager _save;
        private readonly PlayerStatus _status;
        private readonly SelectionManager _selectionManager;
        private readonly UIDragItem _dragItem;
        private readonly IStorage _equipment;
        private readonly IStorage _backpack;
        private readonly IStorage _belt;

        /// <summary>
        /// Zenject resolves the three IStorage arguments by id, so storages must be bound under
        /// "equipment", "backpack" and "belt".
        /// </summary>
        [Inject]
        public InventoryInfoManager(UIInventoryInfoPanel view,
            SaveGameManager save, PlayerStatus status,
        SelectionManager selectionManager, UIDragItem dragItem,
            [Inject(Id = "equipment")]IStorage equipment,
            [Inject(Id = "backpack")]IStorage backpack,
            [Inject(Id = "belt")]IStorage belt)
        {
            _view = view;
            _save = save;
            _status = status;
            _selectionManager = selectionManager;
            _dragItem = dragItem;
            _equipment = equipment;
            _backpack = backpack;
            _belt = belt;

            _view.SetEquipment(_equipment);
        }

        public string Uid { get { return "InventoryInfo"; } }
        

        /// <summary>
        /// Click filter: for the equipment storage only a filled cell whose kind matches the slot
        /// passes, e.g. Boots at index 3 passes but Boots at index 0 fails; empty cells and other
        /// kinds fail, while every other container passes.
        /// </summary>
        private bool Filter(Cell cell, int index, CellContainer container)
        {
            if (container != null && container.Storage == _equipment)
            {

                if (cell == null || cell.Thing == null)
                {
                    return false;
                }

                switch (cell.Thing.Kind)
                {
                    case ThingClass.Hat:

                        return index == 0;
                    case ThingClass.Cape:

                        return index == 1;
                    case ThingClass.Pants:

                        return index == 2;
                    case ThingClass.Boots:


                        return index == 3;
                }


                return false;
            }

            return true;

        }

        /// <summary>
        /// Put filter: an empty or null cell may always go into equipment, a filled one only into
        /// the slot of its kind, and any index above 3 rejects everything; containers other than
        /// equipment accept all.
        /// </summary>
        private bool PutFilter(Cell cell, int index, CellContainer container)
        {
            if (container != null && container.Storage == _equipment)
            {
                if (cell == null || cell.Thing == null)
                {
                    return true;
                }
                switch (index)
                {
                    case 0:
                        return ThingClass.Hat == cell.Thing.Kind;
                    case 1:
                        return ThingClass.Cape == cell.Thing.Kind;
                    case 2:
                        return ThingClass.Pants == cell.Thing.Kind;
                    case 3:
                        return ThingClass.Boots == cell.Thing.Kind;
                }

                return false;
            }

            if (container != null && container.Storage == _backpack)
            {
                return true;
            }


            return true;
        }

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
           _selectionManager.Listen(Refresh);
            _selectionManager.Register(_equipment);

            _selectionManager.PutFilter(PutFilter);
            _selectionManager.Filter(Filter);
            _view.Listen(OnInventory,OnInventoryDrag,_dragItem);
        }

        public void Unlisten()
        {
            _selectionManager.Unlisten(Refresh);
            _selectionManager.Unregister(_equipment);
            _selectionManager.Unfilter(Filter);
            _selectionManager.PutUnfilter(PutFilter);
            _view.Unlisten();
        }

        /// <summary>
        /// The storage argument from the view is ignored; the equipment storage is always passed
        /// on.
        /// </summary>
        private void OnInventory(int index, IStorage storage)
        {
            _selectionManager.OnClick(index, _equipment);
        }
        private void OnInventoryDrag(int index, IStorage storage)
        {
            _selectionManager.OnDrag(index, _equipment);
        }

        private void Refresh()
        {
            // Level is shown one-based (saved level 0 shows as 1); hunger and thirst are
            // multiplied by 100 and truncated, e.g. 0.456 becomes 45.
            _view.Set("Player",_save.GetPlayer().Level+1,_status.Health.Normalized(),100, (int)(_status.Hunger.Normalized()*100),(int)(_status.Thirst.Normalized()*100));
            _view.Refresh();
        }
    }
}
