/*
 * Drives the output side of a crafting station panel. It binds the current station's output
 * storage to the shared selection and limits what can be dropped into or picked from that storage.
 * The player can collect the output into a container or double it with a rewarded ad. Attach must
 * run before Listen, because Attach captures StationManager.Current into _instance and every later
 * method reads it. While the view is active, Step asks the station to catch up on elapsed real
 * time about once a second, then refreshes the view and the collect button.
 */
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.Analytics;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Containers;
using Containers.Controllers;
using Containers.Models;
using Spreadsheets.Stepables;
using Survival.Controllers;
using Survival.Models;
using Survival.Views.UIPanels;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Windows.Panels
{

    public class FabricManager : IBackpack, IStepable
    {
        private readonly UIFabricPanel _view;
        private readonly SelectionManager _selection;
        private readonly PaidAdvertise _advertise;
        private readonly StationManager _stations;
        private readonly LocalizationManager _localization;
        private readonly AnalyticsManager _analytics;
        private readonly StackContainer _container;
        private readonly UIDragItem _dragItem;
        private int _clicked;
        private StationInstance _instance;
        /// <summary>
        /// Wall-clock time in whole seconds, handed to the station on each throttled tick.
        /// </summary>
        private long _seconds;
        /// <summary>
        /// realtimeSinceStartup at the last station refresh. Starting at zero lets the first active
        /// Step refresh as soon as more than a second of runtime has passed.
        /// </summary>
        private float _lastTime;
        /// <summary>
        /// Last seen state of the output storage. It starts at the enum's zero value, so Refresh
        /// only toggles the collect button once the state differs from that value.
        /// </summary>
        private StationInstance.StoragesStateEnum _outputStorageState;

        public FabricManager(UIFabricPanel view, SelectionManager selection, PaidAdvertise advertise, StationManager stations, LocalizationManager localization, AnalyticsManager analytics, StackContainer container, UIDragItem dragItem)
        {
            _view = view;
            _selection = selection;
            _advertise = advertise;
            _stations = stations;
            _localization = localization;
            _analytics = analytics;
            _container = container;
            _dragItem = dragItem;
        }

        public string Uid { get { return "Fabric"; } }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _instance = _stations.Current;
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {

            // Both filters and the refresh listener are set up before the closing
            // _selection.Refresh, so that call already goes through them.
            _selection.PutFilter(PutFilter);

            _selection.Filter(FilterClick);

            _selection.Listen(Refresh);
            _selection.Register(_instance.StorageOutput);

            var name = _localization.Get("Station.Fabric", _instance.Name);
            _view.Listen(name, OnCollect, OnVideo, _dragItem);

            _view.ContainerListen(OnClick, OnClick, _instance.StorageOutput);
            _view.OpenCraftWindow(_instance.Manufacture.Recipe);
            _selection.Refresh();
        }

        private bool PutFilter(Cell cell, int index, CellContainer storage)
        {
            // These rules apply only to drops into this station's output storage; any other
            // storage accepts every drop.
            if (_instance != null && _instance.StorageOutput != null && storage != null &&
               storage.Storage == _instance.StorageOutput)
            {
                // A drop into the output storage needs a selected output cell that holds an item.
                // An empty cell can always go there; an item must match that cell's thing Uid and
                // fit its stack. Example: StackSize 20, selected 9 and dropped 12 gives 21 > 20,
                // so the drop is refused.
                Cell current = storage.Storage.Selected;
                if (current == null || current.Thing == null ||
                   (cell.Thing != null && current.Thing.Uid.Uid != cell.Thing.Uid.Uid)) return false;

                if (cell.Thing == null) return true;
                if ((cell.Quantity + current.Quantity) > current.Thing.StackSize) return false;
            }

            return true;
        }

        private bool FilterClick(Cell cell, int index, CellContainer storage)
        {

            // Returns false for an occupied cell of the output storage and true for everything
            // else, including empty output cells.
            if (_instance != null && _instance.StorageOutput != null && storage != null &&
                storage.Storage == _instance.StorageOutput &&
                cell != null && cell.Thing != null)
            {
                return false;
            }

            return true;
        }

        private void OnClick(int index, IStorage storage)
        {
            _selection.OnClick(index, storage);
        }

        private void OnCollect()
        {
            // Each occupied cell moves whole into the container only if the container has room for
            // its full quantity. Cells that don't fit are left as they are; there is no partial
            // transfer.
            foreach (var cell in _instance.StorageOutput.Cells)
            {
                if (cell.Thing == null) continue;
                if (!_container.IsEnoughSpace(cell.Thing.Uid, cell.Quantity)) continue;
                _container.Put(cell.Thing.Uid, cell.Quantity);
                cell.Reset();
            }
            // After the loop the selection is refreshed and the output storage fires its change
            // event, so listeners see the emptied cells.
            _selection.Refresh();
            _instance.StorageOutput.Fire();
        }

        public void Unlisten()
        {
            // Mirrors Listen, so _instance must still be the station captured at Attach.
            _selection.Unlisten(Refresh);
            _selection.Unregister(_instance.StorageOutput);
            _selection.PutUnfilter(PutFilter);
            _selection.Unfilter(FilterClick);
            _view.ContainerUnlisten(_instance.StorageOutput);
            _view.Unlisten();
        }

        private void Refresh()
        {

            _view.Refresh(_instance.StorageOutput);

            // Collect is enabled only while the output storage reports FilledOut, and the view is
            // touched only when that state changes.
            var state = _instance.IsEmptyStorages(new IStorage[] { _instance.StorageOutput });
            if (_outputStorageState != state)
            {
                _view.SetActiveCollect(state == StationInstance.StoragesStateEnum.FilledOut);
                _outputStorageState = state;
            }
        }

        private void OnVideo()
        {
            _advertise.Show(Advertise.Rewarded, OnComplete);
        }

        private void OnComplete(AdvertiseResult advertiseResult)
        {
            if (advertiseResult == AdvertiseResult.Finished)
            {
                foreach (var cell in _instance.StorageOutput.Cells)
                {
                    if (cell.Thing == null) continue;
                    // Each occupied cell is doubled but capped at its stack size. Example: with
                    // StackSize 50, quantity 10 adds 10 to reach 20; quantity 30 would reach 60,
                    // so it adds 20 to fill up to 50.
                    var additionlCounter = cell.Quantity * 2;

                    if (additionlCounter > cell.Thing.StackSize) additionlCounter = cell.Thing.StackSize - cell.Quantity;
                    else additionlCounter = cell.Quantity;

                    // A cell already at a full stack yields zero and is left alone.
                    if (additionlCounter > 0)
                        cell.Add(additionlCounter);
                }

                // The boost is reported to analytics only for a finished ad, tagged with the
                // station name.
                _analytics.Event("station.boost", new Dictionary<string, object>() { { "name", _instance.Name } });
            }
        }

        public bool IsPaused { get; private set; }
        public void Step()
        {
            // Nothing runs while the panel's view is hidden, so this panel doesn't refresh the
            // station then.
            if (!_view.gameObject.activeInHierarchy) return;
            // Throttles to one pass per more than a second of real time; once past that gap,
            // seconds is at least 1.
            if (Time.realtimeSinceStartup - _lastTime > 1)
            {
                var seconds = (int)(Time.realtimeSinceStartup - _lastTime);
                if (seconds > 0)
                {
                    // File time counts 100-nanosecond ticks, so dividing by TicksPerSecond gives
                    // whole seconds on that scale. _lastTime is reset only here, after the station
                    // refresh.
                    _seconds = DateTime.UtcNow.ToFileTimeUtc() / TimeSpan.TicksPerSecond;
                    _stations.Current.Refresh(_seconds);
                    _lastTime = Time.realtimeSinceStartup;
                }

                // The view and collect state are refreshed on every throttled pass.
                Refresh();
            }
        }
    }
}
