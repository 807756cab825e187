/*
 * Runs the station panel where the player fills the station's input cells with the ingredients of
 * its first recipe. Decorations on the placed tree appear as each ingredient amount is met, and
 * collecting consumes the ingredients and rolls random gifts into two output cells plus a Dublons
 * value kept in the station data. Attach must run before Listen, because Listen and every handler
 * read the station instance and tree captured there. Taking the gifts moves them to the player's
 * container, clears the per-cell unlock flags and fires the signals that close the panel.
 */
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Construct.Model;
using Containers;
using Containers.Controllers;
using Containers.Models;
using Save.Models;
using Spreadsheets;
using Spreadsheets.Stepables;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Interfaces;
using Survival.Models;
using Survival.Signals;
using Survival.Views.Panels;
using Survival.Widgets;
using System;
using System.Collections.Generic;
using System.Linq;
using Things;
using Things.Models;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace Survival.Windows.Panels
{
    public class ChristmasManager : IBackpack
    {
        /// <summary>
        /// Holds the back signal fired after the gifts are taken; Zenject builds it through the
        /// injected constructor.
        /// </summary>
        public class Transitions
        {
            public readonly OnBack Back;

            [Inject]
            public Transitions(WindowsController window, OnBack onBack)
            {
                Back = onBack;
            }
        }

        private readonly UIChristmasPanel _view;
        private readonly SelectionManager _selection;
        private readonly PaidAdvertise _advertise;
        private readonly StationManager _stations;
        private readonly StackContainer _container;
        private readonly LocalizationManager _localization;
        private readonly UIDragItem _dragItem;
        private readonly AnalyticsManager _analytics;
        private readonly Builder _builder;
        private readonly BackpackClose _backpackClose;
        private readonly ScreenStateChange _stateChange;
        private readonly Transitions _transitions;
        private readonly ChristmasGifts _gifts;
        private readonly SaveGameManager _save;

        /// <summary>
        /// Cell index remembered between OnOpenCell and the advert callback, which reports only the
        /// result.
        /// </summary>
        private int _clicked;
        /// <summary>
        /// Set in Attach from the station that is currently open and the tree view found for it;
        /// every later call depends on them.
        /// </summary>
        private StationInstance _instance;
        private ChristmasTreeView _tree;
        /// <summary>
        /// Recomputed by Refresh; OnCollect does nothing while it is false, so collecting needs
        /// every ingredient amount to be present.
        /// </summary>
        private bool _isButtonActive = false;

        public ChristmasManager(
            UIChristmasPanel view,
            SelectionManager selection,
            PaidAdvertise advertise,
            StationManager stations,
            StackContainer container,
            LocalizationManager localization,
            UIDragItem dragItem,
            AnalyticsManager analytics,
            Builder builder,
            BackpackClose backpackClose,
            ScreenStateChange stateChange,
            Transitions transitions,
            ChristmasGifts gifts,
            SaveGameManager save)
        {
            _view = view;
            _selection = selection;
            _advertise = advertise;
            _stations = stations;
            _container = container;
            _localization = localization;
            _dragItem = dragItem;
            _analytics = analytics;
            _builder = builder;
            _backpackClose = backpackClose;
            _stateChange = stateChange;
            _transitions = transitions;
            _gifts = gifts;
            _save = save;
        }

        public string Uid => "Christmas";
        private static bool HasInternet => Application.internetReachability != NetworkReachability.NotReachable;

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _instance = _stations.Current;
            _tree = FindTree();
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _selection.PutFilter(PutFilter);
            _selection.Filter(FilterClick);
            _selection.Listen(Refresh);
            _selection.Register(_instance.StorageInput);
            var name = _localization.Get("Station." + Uid, _instance.Name);
            _view.Listen(name, OnCollect, OnTakeGiftAndClose, OnOpenCell, _dragItem, _instance.StorageOutput);
            _view.ContainerListen(OnClick, OnDrag, _instance.StorageInput);
            _selection.Refresh();

            // The station always crafts its first recipe. It is set here, and PutFilter refuses
            // input while no recipe is set.
            _instance.Manufacture.Recipe = _instance.Recipes[0];
            // A thing left in the first output cell means gifts from an earlier collect were not
            // taken. The take-gifts window is therefore reopened with the stored Dublons value
            // instead of the craft window.
            if (_instance.StorageOutput.Cells[0].Thing != null)
            {
                _view.OpenTakeGiftsWindow(_instance.StorageOutput.Cells,
                    (int)_instance.Data.First(x => x.Key == "Dublons").Value);
            }
            else
            {
                _view.OpenCraftWindow(_instance.Manufacture.Recipe);
            }

            // Restores the two advert-unlocked cells: a Cell0 or Cell1 entry with value 1 marks
            // that cell as already opened, and a missing entry is skipped.
            for (var index = 0; index < 2; index++)
            {
                var data = _instance.Data.FirstOrDefault(f => f.Key == "Cell" + index);

                if (data != null)
                {
                    if (data.Value == 1)
                        _view.Deactivate(index, true);
                }
            }

            Refresh();
        }

        public void Unlisten()
        {
            _selection.PutUnfilter(PutFilter);
            _selection.Unfilter(FilterClick);
            _selection.Unlisten(Refresh);
            _selection.Unregister(_instance.StorageInput);
            _view.ContainerUnlisten(_instance.StorageInput);
            _view.Unlisten();
        }

        private void OnOpenCell(int index)
        {
            _clicked = index;
            _advertise.Show(Advertise.ChristmasVideo, OnCompleteVideoCell);
        }

        /// <summary>
        /// Only a successful advert unlocks the cell. The flag goes into station data so Listen can
        /// restore it, and the matching Cell entry must already exist because First throws when
        /// there is no match.
        /// </summary>
        private void OnCompleteVideoCell(AdvertiseResult advertiseResult)
        {
            if (advertiseResult == AdvertiseResult.Success)
            {
                var id = "Cell" + _clicked;
                _instance.Data.First(x => x.Key == id).Value = 1;
                _view.Deactivate(_clicked, false);
                _analytics.Event("station.container.open",
                    new Dictionary<string, object> { { "containerindex", _clicked.ToString() } });
            }
        }

        /// <summary>
        /// Drops the first character of the station uid to form the key passed to the builder; for
        /// a uid of "s42" the lookup key is "42".
        /// </summary>
        public ChristmasTreeView FindTree()
        {
            return _builder.Find(_instance.Uid.Remove(0, 1)).GetComponent<ChristmasTreeView>();
        }

        /// <summary>
        /// Vets a drop onto a filled input cell. It is refused while no recipe is set, when the
        /// selected stack holds a different thing, or when both stacks together exceed the stack
        /// size: 15 in the cell plus 10 selected with a stack size of 20 gives 25 and is refused.
        /// Empty cells and other storages pass.
        /// </summary>
        bool PutFilter(Cell cell, int index, CellContainer storage)
        {
            if (storage.Storage.Uid == _instance.StorageInput.Uid && cell != null && cell.Thing != null)
            {
                if (_instance.Manufacture.Recipe == null)
                    return false;
                var selected = storage.Storage.Selected;
                if (selected == null || selected.Thing == null || selected.Thing.Uid.Uid != cell.Thing.Uid.Uid)
                    return false;
                if (cell.Thing == null)
                    return true;
                if (cell.Quantity + selected.Quantity > selected.Thing.StackSize)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Vets a stack moved into input cell index. Its thing must equal the recipe ingredient at
        /// the same index, and the input cell's quantity plus the moved quantity must fit one
        /// stack. Input positions map one to one onto Consume, so index must be a valid ingredient
        /// position.
        /// </summary>
        bool FilterClick(Cell cell, int index, CellContainer storage)
        {
            if (storage.Storage.Uid == _instance.StorageInput.Uid && cell != null && cell.Thing != null)
            {
                var ingredient = _instance.Manufacture.Recipe.Consume[index];
                var cellInputInstance= storage.Storage.Cells[index];
                if (ingredient.Thing.Uid != cell.Thing.Uid.Uid)
                    return false;
                if (cellInputInstance.Thing == null)
                    return true;
                if (cellInputInstance.Quantity + cell.Quantity > cell.Thing.StackSize)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Gifts are rolled before the ingredients are removed. Each input cell i then loses
        /// exactly Consume[i].Amount, which Refresh has already checked is present.
        /// </summary>
        public void OnCollect()
        {
            if (_isButtonActive)
            {
                GenerateGifts();
                for (var i = 0; i < _instance.Recipes[0].Consume.Length; i++)
                {
                    _instance.StorageInput.Cells[i].Remove(_instance.Recipes[0].Consume[i].Amount);
                }

                _selection.Refresh();
                _view.OpenTakeGiftsWindow(_instance.StorageOutput.Cells,
                    (int)_instance.Data.First(x => x.Key == "Dublons").Value);
            }
        }

        /// <summary>
        /// Gifts that do not fit in the player's container stay in their output cell; Listen
        /// reopens the take-gifts window while the first cell still holds one.
        /// </summary>
        private void OnTakeGiftAndClose()
        {
            var cell = _instance.StorageOutput.Cells[0];
            if (_container.IsEnoughSpace(cell.Thing.Uid, cell.Quantity))
            {
                _container.Put(cell.Thing.Uid, cell.Quantity);
                cell.Reset();
            }
            cell = _instance.StorageOutput.Cells[1];
            // The second gift cell is handed over only once its video button is no longer enabled,
            // that is after its advert unlocked it.
            if (!_view.IsVideoButtonEnable(1) && cell.Thing != null && _container.IsEnoughSpace(cell.Thing.Uid, cell.Quantity))
            {
                _container.Put(cell.Thing.Uid, cell.Quantity);
                cell.Reset();
            }

            // The Dublons value is added to the player only once the first cell's video button is
            // disabled. After that, the stored value is zeroed so a later take does not pay it
            // again.
            if (!_view.IsVideoButtonEnable(0))
            {
                _save.GetPlayer().Dublon +=
                    (int)_instance.Data.First(x => x.Key == "Dublons").Value;
                _instance.Data.First(x => x.Key == "Dublons").Value = 0;
            }

            // Both unlock flags are cleared on every take, so each new batch of gifts needs its
            // adverts again; the Cell0 and Cell1 entries must exist for First.
            for (var i = 0; i < 2; i++)
            {
                var id = "Cell" + i;
                _instance.Data.First(x => x.Key == id).Value = 0;
            }
            _selection.Refresh();
            _instance.StorageOutput.Fire();
            // The craft window is restored before closing, so the next Listen starts from it
            // unless a gift is still waiting.
            _view.OpenCraftWindow(_instance.Recipes[0]);
            _backpackClose.Fire();
            _stateChange.Fire(ScreenState.None);
            _transitions.Back.Fire();
        }

        /// <summary>
        /// Enables collecting only when every input cell i holds at least Consume[i].Amount. With
        /// amounts 3 and 5 and cells holding 3 and 4, the loop stops at the second cell and leaves
        /// the button off.
        /// </summary>
        void Refresh()
        {
            _isButtonActive = true;
            for (var i = 0; i < _instance.Recipes[0].Consume.Length; i++)
            {
                if (_instance.StorageInput.Cells[i].Quantity < _instance.Recipes[0].Consume[i].Amount)
                {
                    _isButtonActive = false;
                    break;
                }
            }

            RefreshToys();
            _view.SetActiveCollect(_isButtonActive);
            _view.Refresh(_instance.StorageInput);
            _view.Refresh(_instance.StorageOutput);
        }

        /// <summary>
        /// Shows tree decoration i when input cell i meets its ingredient amount and hides it
        /// otherwise, applying the same per-ingredient test Refresh uses for the button.
        /// </summary>
        private void RefreshToys()
        {
            for (var i = 0; i < _instance.Recipes[0].Consume.Length; i++)
            {
                if (_instance.StorageInput.Cells[i].Quantity < _instance.Recipes[0].Consume[i].Amount)
                {
                    _tree.Hide(i);
                }
                else
                {
                    _tree.Show(i);
                }
            }
        }

        /// <summary>
        /// Unity's integer Random.Range excludes its upper bound, so the first cell gets 1 to 4
        /// items, the second 10 to 19, and the Dublons entry 50 to 149. Each cell's gift type is
        /// drawn independently and may repeat. The gift list must not be empty.
        /// </summary>
        public void GenerateGifts()
        {
            var index = Random.Range(0, _gifts.List.Count);
            var thingType = _gifts.List[index];

            var amount = Random.Range(1, 5);
            var item = _gifts.Get(thingType);

            _instance.StorageOutput.Cells[0].Set(item, amount);

            index = Random.Range(0, _gifts.List.Count);
            thingType = _gifts.List[index];

            amount = Random.Range(10, 20);
            item = _gifts.Get(thingType);

            _instance.StorageOutput.Cells[1].Set(item, amount);

            amount = Random.Range(50, 150);

            _instance.Data.First(x => x.Key == "Dublons").Value = amount;
        }

        /// <summary>
        /// Click and drag on input cells go to the shared selection manager, the same object the
        /// filters were registered with in Listen.
        /// </summary>
        private void OnClick(int index, IStorage storage)
        {
            _selection.OnClick(index, storage);
        }

        private void OnDrag(int index, IStorage storage)
        {
            _selection.OnDrag(index, storage);
        }
    }
}
