/*
 * Runs the crafting-station panel for the station that StationManager reports as current when
 * Attach runs, so Attach must precede Listen, which reads that instance. Listen registers the
 * station's input and output storages and two filters with the shared SelectionManager, wires the
 * view to the player's StackContainer, and opens either the recipe list or the running craft
 * depending on the storage state; Unlisten removes the same hooks. Step ticks the station at most
 * about once a second using wall-clock seconds plus an accumulated boost, and the speed-up button
 * adds 30 seconds to that boost after one free use or each completed rewarded video.
 */
using Acme.Advertising;
using Containers;
using Containers.Controllers;
using Containers.Models;
using Survival.Controllers;
using Survival.Views.Panels;
using Survival.Views.UIPanels;
using Survival.Models;
using Survival.Widgets;
using Acme.Cloud.DataService.Interfaces;
using Acme.Localization.Controllers;
using Spreadsheets.Stepables;
using System;
using Setting.Models;
using Things.Models;
using UnityEngine;
using Acme.Analytics;
using Acme.Advertising.Enums;

namespace Survival.Windows.Panels
{
    public class ManufactureManager : IBackpack, IStepable
    {
        private readonly UIManufacturePanel _view;
        private readonly SelectionManager _selection;
        private readonly PaidAdvertise _advertise;
        private readonly StationManager _stations;
        private readonly StackContainer _container;
        private readonly LocalizationManager _localization;
        private readonly UIDragItem _dragItem;
        private readonly AnalyticsManager _analytics;
        private readonly IDataService _dataService;
        /// <summary>
        /// Station captured at Attach; every handler below dereferences it.
        /// </summary>
        private StationInstance _instance;
        /// <summary>
        /// Last output state pushed to the view, so the collect button is toggled only when that
        /// state changes.
        /// </summary>
        private StationInstance.StoragesStateEnum _outputStorageState;

        public ManufactureManager(UIManufacturePanel view, SelectionManager selection, PaidAdvertise advertise,
            StationManager stations, StackContainer container, LocalizationManager localization, UIDragItem dragItem,
            AnalyticsManager analytics, IDataService dataService)
        {
            _view = view;
            _selection = selection;
            _advertise = advertise;
            _stations = stations;
            _container = container;
            _localization = localization;
            _dragItem = dragItem;
            _analytics = analytics;
            _dataService = dataService;
        }

        public string Uid { get { return "Manufacture"; } }

        /// <summary>
        /// Checks only Unity's reported reachability, not a working connection.
        /// </summary>
        private static bool HasInternet {
            get {
                return Application.internetReachability != NetworkReachability.NotReachable;
            }
        }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);

            _instance = _stations.Current;

            Refresh();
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
            _selection.Register(_instance.StorageOutput);
            var name = _localization.Get("Station." + Uid, _instance.Name);
            _view.Listen(name, _container.Storage, _instance.Recipes, OnRecipes, OnSpeedUp, OnCollect, OnRecieptSelect, _dragItem);
            _view.ContainerListen(OnClick, OnDrag, _instance.StorageInput);
            // Output cells get no click or drag callbacks, so items leave the output through
            // OnCollect.
            _view.ContainerListen(null, null, _instance.StorageOutput);
            _selection.Refresh();
            _container.Listen(_view.Refresh);

            _instance.OnStoregesState += InstanceOnOnStoregesState;
            // An empty station shows the recipe picker; otherwise the current recipe's craft
            // window opens and the recipe button is hidden while storages hold items.
            if (_instance.StoragesState == StationInstance.StoragesStateEnum.Empty)
            {
                _view.OpenRecipiesPanel();
            }
            else
            {
                _view.OpenCraftWindow(_instance.Manufacture.Recipe);
                _view.HideRecipiesButton();
            }
            Refresh();
        }

        public void Unlisten()
        {
            _selection.PutUnfilter(PutFilter);
            _selection.Unfilter(FilterClick);
            _selection.Unlisten(Refresh);
            _selection.Unregister(_instance.StorageInput);
            _selection.Unregister(_instance.StorageOutput);
            _view.ContainerUnlisten(_instance.StorageInput);
            _view.ContainerUnlisten(_instance.StorageOutput);
            _view.Unlisten();
            _container.Unlisten(_view.Refresh);
            
            _instance.OnStoregesState -= InstanceOnOnStoregesState;
        }

        /// <summary>
        /// Keeps the recipe button in step with storage state: shown when storages empty, hidden
        /// when filled out, unchanged for any other state.
        /// </summary>
        private void InstanceOnOnStoregesState(StationInstance.StoragesStateEnum storagesStateEnum)
        {
            if (storagesStateEnum == StationInstance.StoragesStateEnum.Empty)
            {
                _view.ShowRecipiesButton();
            }
            else if (storagesStateEnum == StationInstance.StoragesStateEnum.FilledOut)
            {
                _view.HideRecipiesButton();
            }
        }

        /// <summary>
        /// Before switching recipe, every filled input cell is put back into the player's container
        /// and cleared, then the new recipe's craft window opens.
        /// </summary>
        private void OnRecieptSelect(int index)
        {
            foreach (var cell in _instance.StorageInput.Cells)
            {
                if (cell.Thing == null)
                {
                    continue;
                }
                _container.Put(cell.Thing.Uid, cell.Quantity);
                cell.Reset();
            }
            _instance.SetRecipe(index);
            _view.OpenCraftWindow(_instance.Recipes[index]);
            if (_instance.StoragesState == StationInstance.StoragesStateEnum.Empty)
            {
                _view.ShowRecipiesButton();
            }
        }

        /// <summary>
        /// Put filter: nothing may be put into the output; into the input, a filled cell passes
        /// only when a recipe is set, the input's selected cell holds the same thing uid, and both
        /// quantities fit one stack, e.g. 7 plus 4 against a stack size of 10 is rejected. Empty
        /// cells and other storages pass.
        /// </summary>
        private bool PutFilter(Cell cell, int index, CellContainer storage)
        {
            if (_instance != null && _instance.StorageOutput != null)
            {

                if (storage != null && storage.Storage == _instance.StorageOutput)
                {
                return false;
                }
                if (storage != null && storage.Storage.Uid == _instance.StorageInput.Uid)
                {
                    if (cell != null && cell.Thing != null)
                    {
                        if (_instance.Manufacture.Recipe == null)
                        {
                            return false;
                        }

                        var selected = storage.Storage.Selected;
                        if (selected == null || selected.Thing == null ||
                            selected.Thing.Uid.Uid != cell.Thing.Uid.Uid)
                        {
                            return false;
                        }
                        if (cell.Thing == null) {
                            return true;
                        }
                        // Is enought space
                        if (cell.Quantity + selected.Quantity > selected.Thing.StackSize)
                        {
                            return false;
                        }
                    }
                }
            }

          return true;
        }

        /// <summary>
        /// Click filter: the output never accepts a click; for the input, a filled cell passes only
        /// if the recipe ingredient at that index is the same thing, so index must lie within the
        /// recipe's Consume list, and then only if the slot is empty or the combined quantity stays
        /// within the stack size.
        /// </summary>
        private bool FilterClick(Cell cell, int index, CellContainer storage)
        {
            if (_instance != null && _instance.StorageOutput != null && storage != null)
            {
                
                if (storage.Storage.Uid == _instance.StorageOutput.Uid)
                    return false;
                if (storage.Storage.Uid == _instance.StorageInput.Uid)
                {
                    if (cell != null && cell.Thing != null)
                    {
                        var ingridient = _instance.Manufacture.Recipe.Consume[index];
                        var recipeCell = storage.Storage.Cells[index];

                        if (ingridient.Thing.Uid != cell.Thing.Uid.Uid)
                        {
                            return false;
                        }
                        if (recipeCell.Thing == null) {
                            return true;
                        }
                        // Is enought space
                        if (recipeCell.Quantity + cell.Quantity > cell.Thing.StackSize)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Each output stack moves into the player's container only if it fits entirely; stacks
        /// that don't fit stay in the output. Afterwards the selection is refreshed and the output
        /// storage fires its change notification.
        /// </summary>
        public void OnCollect()
        {
            foreach (var cell in _instance.StorageOutput.Cells)
            {
                if (cell.Thing == null)
                {
                    continue;
                }
                if (!_container.IsEnoughSpace(cell.Thing.Uid,cell.Quantity))
                {
                   continue;
                }
                _container.Put(cell.Thing.Uid, cell.Quantity);
                cell.Reset();
            }
            _selection.Refresh();
            _instance.StorageOutput.Fire();
        }

        private void OnRecipes()
        {
            _view.OpenRecipiesPanel();
        }

        private void RefreshInput()
        {
            _view.Refresh( _instance.StorageInput);
        }
        private void RefreshOutput()
        {
            _view.Refresh(_instance.StorageOutput);
        }

        /// <summary>
        /// Redraws both storages and recomputes the output state; e.g. going from Empty to
        /// FilledOut activates the collect button.
        /// </summary>
        private void Refresh()
        {
            _view.Refresh(_instance.StorageInput);
            _view.Refresh(_instance.StorageOutput);
            var storagesState = _instance.IsEmptyStorages(_instance.StorageOutput );
            if (_outputStorageState!=storagesState)
            {
                _view.SetActiveCollect(storagesState == StationInstance.StoragesStateEnum.FilledOut);
                _outputStorageState = storagesState;
            }
        }

        private float _lastTime;
        public bool IsPaused
        {
            get { return !_view.gameObject.activeInHierarchy; }
        }
        /// <summary>
        /// Seconds added to every station refresh; it only grows, by 30 per granted boost.
        /// </summary>
        private long _boostTime;
        public void Step()
        {
	        // No tick or redraw happens while the recipe window is open.
	        if (_view.RecipieWindowOpen)
	        {
		        return;
	        }

            // Throttle: returns unless more than one real second has passed since the last tick;
            // _lastTime starts at 0, so the first tick comes once realtimeSinceStartup exceeds 1.
            if (Time.realtimeSinceStartup - _lastTime <= 1)
            {
                return;
            }
            // Truncated to whole seconds; the guard above makes it at least 1, so the branch below
            // always runs.
            var deltaTime = (int)(Time.realtimeSinceStartup - _lastTime);
            if (deltaTime > 0)
            {
                // UTC file time divided by ticks per second gives absolute whole seconds, so the
                // station advances by wall-clock time plus boost, not frame deltas; a 30-second
                // boost makes it act as if 30 more seconds had passed.
                _seconds = DateTime.UtcNow.ToFileTimeUtc() / TimeSpan.TicksPerSecond;
                _stations.Current.Refresh(_seconds+_boostTime);
                _lastTime = Time.realtimeSinceStartup;
            }
          // Progress fraction is Estimaged over the recipe Duration, e.g. 15 of 60 gives 0.25.
          _view.Set(_stations.Current.Manufacture.Estimaged, _stations.Current.Manufacture.Estimaged / (float)_stations.Current.Manufacture.Recipe.Duration);
            Refresh();
            if (!HasInternet){
                _view.NoInternet();
            } else {
                _view.Internet();
            }
        }
        private long _seconds;

        private void OnClick(int index, IStorage storage)
        {
            _selection.OnClick(index, storage);
        }

        private void OnDrag(int index, IStorage storage)
        {
            _selection.OnDrag(index, storage);
        }

        /// <summary>
        /// With no "Video.Boost" key in the data service the boost is free: the key is set and the
        /// reward granted directly; later boosts need a rewarded video. Without internet the click
        /// does nothing.
        /// </summary>
        private void OnSpeedUp() {
            D.Log("Click");
            if (HasInternet)
            {
                _view.Internet();
                if (_dataService.Has("Video.Boost"))
                {
                    _advertise.Show(Advertise.Reward, OnComplete);
                    return;
                }
                _dataService.SetInt("Video.Boost", 1);
                OnComplete(AdvertiseResult.Completed);
            }
            return;
        }

        /// <summary>
        /// Only a completed video grants the boost; any other result is ignored. Each grant adds 30
        /// seconds and logs a station.boost event with the station name.
        /// </summary>
        private void OnComplete(AdvertiseResult advertiseResult) {
            if (advertiseResult != AdvertiseResult.Completed)
            {
                return;
            }
            _boostTime += 30;
            _analytics.Event("station.boost", new System.Collections.Generic.Dictionary<string, object>{{"name",_instance.Name}});
        }
    }
}
