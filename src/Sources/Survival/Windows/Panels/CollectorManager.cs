/*
 * Runs a collector station panel whose output storage fills over time. While the panel is visible,
 * Step advances the current station about once a second with a wall-clock seconds value and then
 * repaints the view. The player can take the output into the main container, watch an advert to
 * double what the output cells hold, or unlock extra cells with an advert. Attach must precede
 * Listen, since everything reads the station instance captured there; Unlisten removes the
 * filters, listeners and storage that Listen registers.
 */
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.Analytics;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Construct.Model;
using Containers;
using Containers.Controllers;
using Containers.Models;
using Save.Models;
using Spreadsheets;
using Spreadsheets.Stepables;
using System;
using System.Linq;
using Acme.Gui.Controllers;
using Survival.Controllers;
using Survival.Models;
using Survival.Views.Panels;
using Survival.Widgets;
using System.Collections.Generic;
using Things;
using UnityEngine;

namespace Survival.Windows.Panels
{
    public class CollectorManager : IBackpack, IStepable
    {
        private readonly UICollectorPanel _view;
        private readonly SelectionManager _selection;
        private readonly PaidAdvertise _advertise;
        private readonly StationManager _stations;
        private readonly LocalizationManager _localization;
        private readonly AnalyticsManager _analytics;
        private readonly StackContainer _container;
        private readonly UIDragItem _dragItem;

        /// <summary>
        /// Cell index carried from OnOpenCell to the advert callback.
        /// </summary>
        private int _clicked;
        private StationInstance _instance;
        /// <summary>
        /// Step's wall-clock value passed to the station, and the realtime mark of its last
        /// refresh; _lastTime starts at 0, so the first Step after more than a second of runtime
        /// refreshes at once.
        /// </summary>
        private long _seconds;
        private float _lastTime;
        /// <summary>
        /// Last output state seen by Refresh, kept so the collect button is set only when that
        /// state changes.
        /// </summary>
        private StationInstance.StoragesStateEnum _outputStorageState;

        public CollectorManager(
            UICollectorPanel view,
            SelectionManager selection,
            PaidAdvertise advertise,
            StationManager stations,
            LocalizationManager localization,
            AnalyticsManager analytics,
            StackContainer container,
            UIDragItem dragItem)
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
        public string Uid => "Collector";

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
            _selection.PutFilter(PutFilter);
            _selection.Filter(FilterClick);
            _selection.Listen(Refresh);
            _selection.Register(_instance.StorageOutput);
            var name = _localization.Get("Station." + Uid, _instance.Name);
            _view.Listen(name, OnCollect, OnVideo, OnOpenCell, _dragItem);
            // Click and drag on output cells both route to the same OnClick handler.
            _view.ContainerListen(OnClick, OnClick, _instance.StorageOutput);
            _view.OpenCraftWindow(_instance.Manufacture.Recipe);
            _selection.Refresh();
            _container.Listen(Refresh);
            // Restores the two cells already unlocked by advert, marked by value 1 in the
            // station's Cell0 and Cell1 entries.
            for (var index = 0; index < 2; index++)
            {
                var data = _instance.Data.FirstOrDefault(f => f.Key == "Cell" + index);

                if (data != null)
                {
                    if (data.Value == 1)
                        _view.Deactivate(index, true);
                }
            }
        }

        public void Unlisten()
        {
            _selection.Unlisten(Refresh);
            _container.Unlisten(Refresh);
            _selection.Unregister(_instance.StorageOutput);
            _selection.PutUnfilter(PutFilter);
            _selection.Unfilter(FilterClick);
            _view.ContainerUnlisten(_instance.StorageOutput);
            _view.Unlisten();
        }

        /// <summary>
        /// Within the station's output storage, a drop onto a filled cell passes only when the
        /// selected stack holds the same thing and both quantities fit one stack. Drops elsewhere
        /// or onto empty cells pass.
        /// </summary>
        bool PutFilter(Cell cell, int index, CellContainer storage)
        {
            if (_instance!=null && _instance.StorageOutput!=null && storage!=null && storage.Storage == _instance.StorageOutput && cell != null && cell.Thing != null)
            {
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
        /// Clicks on filled cells of the station's output storage are refused; everything else
        /// passes.
        /// </summary>
        bool FilterClick(Cell cell, int index, CellContainer storage)
        {
            if (_instance != null && _instance.StorageOutput != null && storage != null && storage.Storage == _instance.StorageOutput && cell != null && cell.Thing != null)
            {
                return false;
            }
            return true;
        }

        private void OnOpenCell(int index)
        {
            _clicked = index;
            _advertise.Show(Advertise.ChristmasVideo, OnCompleteVideoCell);
        }

        /// <summary>
        /// A successful advert records the unlock in station data and repaints the output storage.
        /// The matching Cell entry must exist because First throws otherwise.
        /// </summary>
        private void OnCompleteVideoCell(AdvertiseResult advertiseResult)
        {
            if (advertiseResult == AdvertiseResult.Success)
            {
                var id = "Cell" + _clicked;
                _instance.Data.First(x => x.Key == id).Value = 1;
                _view.Deactivate(_clicked, false);
                _view.Refresh(_instance.StorageOutput);
                _analytics.Event("station.container.open",
                    new Dictionary<string, object> { { "containerindex", _clicked.ToString() } });
            }
        }

        private void OnClick(int index, IStorage storage)
        {
            _selection.OnClick(index, storage);
        }

        /// <summary>
        /// Cells 0 and 1 are always considered. Any later cell i is collected only when the station
        /// data entry at position i, read by position rather than by key, is nonzero. Empty cells
        /// and cells whose whole stack does not fit in the container are skipped and keep their
        /// contents.
        /// </summary>
        private void OnCollect()
        {
            var len = _instance.StorageOutput.Cells.Length;

            for (var i = 0; i < len; i++)
            {
                if (i > 1)
                {
                    var datum = _instance.Data[i];

                    if (datum.Value==0)
                        continue;
                }

                var cell = _instance.StorageOutput.Cells[i];

                if (cell.Thing == null)
                    continue;
                if (!_container.IsEnoughSpace(cell.Thing.Uid, cell.Quantity))
                    continue;
                _container.Put(cell.Thing.Uid, cell.Quantity);
                cell.Reset();
            }

            _selection.Refresh();
            _instance.StorageOutput.Fire();
        }

        private void OnClick(int index)
        {
            _selection.OnClick(index, _instance.StorageInput);
        }

        /// <summary>
        /// Repaints the output on every call but sets the collect button only on a change of state,
        /// enabling it when the state is FilledOut.
        /// </summary>
        void Refresh()
        {
            _view.Refresh(_instance.StorageOutput);

            var storagesState = _instance.IsEmptyStorages(_instance.StorageOutput);
            if (_outputStorageState != storagesState)
            {
                _view.SetActiveCollect(storagesState == StationInstance.StoragesStateEnum.FilledOut);
                _outputStorageState = storagesState;
            }
        }

        void OnVideo()
        {
            _advertise.Show(Advertise.ChristmasVideo, OnComplete);
        }

        /// <summary>
        /// Doubles each filled cell, capped at its stack size. 10 items with a stack size of 50
        /// gain 10, while 30 items give 60, over 50, so only 20 are added to reach 50. A full cell
        /// gets nothing because the amount to add is 0.
        /// </summary>
        void OnComplete(AdvertiseResult advertiseResult)
        {
            if (advertiseResult != AdvertiseResult.Success)
                return;
            
            foreach (var cell in _instance.StorageOutput.Cells)
            {
                if (cell.Thing == null)
                    continue;
                int putValue = cell.Quantity * 2;
                if (putValue > cell.Thing.StackSize)
                    putValue = cell.Thing.StackSize - cell.Quantity;
                else
                    putValue = cell.Quantity;
                if (putValue > 0)
                    cell.Add(putValue);
            }
            Dictionary<string, object> parameters =
                new Dictionary<string, object>()
                {
                    {"name", _instance.Name}
                };
            _analytics.Event("station.boost", parameters);
        }

        public bool IsPaused { get; private set; }

        public void Step()
        {
            // Does nothing while the view is inactive in the hierarchy or until more than one
            // second of real time has passed since the last refresh.
            if ((!_view.gameObject.activeInHierarchy) || Time.realtimeSinceStartup - _lastTime <= 1f)
            {
                return;
            }

            var seconds = (int)(Time.realtimeSinceStartup - _lastTime);
            if (seconds > 0)
            {
                // The station gets whole seconds on the UTC file-time scale, 100-nanosecond ticks
                // divided by ticks per second, rather than the elapsed count. Refresh follows so
                // the view and collect button track the new output.
                _seconds = DateTime.UtcNow.ToFileTimeUtc() / TimeSpan.TicksPerSecond;
                _stations.Current.Refresh(_seconds);
                _lastTime = Time.realtimeSinceStartup;
            }
            Refresh();
        }
    }
}
