/*
 * Manages placed stations. Each UI station component gets a StationInstance built from its
 * Stations definition, with containers and entries whose uids join the definition keys with the
 * component uid, plus a map marker that opens it. Opening is refused while swimming; otherwise it
 * sets the screen state to Station, records Current and opens the backpack window with the
 * instance kind, creating the instance on first open. Markers are grouped by station name,
 * numbered, and renumbered when a component is disposed, which also removes its instance and
 * containers.
 */
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Containers.Controllers;
using Containers.Models.Storage;
using Survival.Components;
using Survival.Models;
using Survival.Signals;
using Survival.Windows;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using Markers;
using System;
using Markers.Models;
using Markers.Signals;
using Things.Models;
using Statistics.Signals;
using Statistics;
using Statistics.Models;
using InteractableInterface.Signals;

namespace Survival.Controllers
{
    public class StationManager
    {
        /// <summary>
        /// Resolves, from the windows controller, the open signal for the BackpackManager window,
        /// which takes a string argument.
        /// </summary>
        public class Transitions
        {
            [Inject]
            public Transitions(WindowsController windows)
            {
                Backpack = windows.Window<BackpackManager, string>();
            }

            public readonly OpenSignal<BackpackManager, string> Backpack;
        }
        /// <summary>
        /// Last station opened; OnClose reads its name.
        /// </summary>
        public StationInstance Current { get; private set; }

        private readonly Stations             _stations;
        private readonly ContainersFactory    _factory;
        private readonly Transitions          _transitions;
        private readonly PaidAdvertise        _advertise;
        private readonly AnalyticsManager     _analitics;
        private readonly ScreenStateChange    _screenState;
        private readonly BackpackClose        _backpackClose;
        private readonly ListenMarker         _listenMarker;
        private readonly UnlistenMarker       _unlistenMarker;
        private readonly Things.Models.Items  _itemsDb;
        private readonly CollectItems         _collectItems;
        private readonly StatisticsAdd        _statisticsAdd;
        private readonly UpdateInterfaceTree  _updateInterfaceTree;
        private readonly List<StationInstance> _instances = new List<StationInstance>();
        /// <summary>
        /// Set on each accepted open; OnClose measures the visit from it.
        /// </summary>
        private DateTime _openTime;
        private bool _isSwim;
        /// <summary>
        /// Markers grouped by station name, used to give each one a numbered support name.
        /// </summary>
        private Other.DictionaryList<string, Marker> _stationMarkers = new Other.DictionaryList<string, Marker>();

        public StationManager(
            Stations stations,
            ContainersFactory factory,
            OpenStation open,
            Transitions transitions,
            PaidAdvertise advertise,
            AnalyticsManager analitics,
            ScreenStateChange screenState,
            BackpackClose backpackClose,
            ListenMarker listenMarker,
            UnlistenMarker unlistenMarker,
            Things.Models.Items itemsDb,
            Swimming onSwimming,
            CollectItems collectItems,
            StatisticsAdd statisticsAdd,
            UpdateInterfaceTree updateInterfaceTree)
        {
            _stations             = stations;
            _factory              = factory;
            _transitions          = transitions;
            _advertise            = advertise;
            _analitics            = analitics;
            _screenState          = screenState;
            _backpackClose        = backpackClose;
            _listenMarker         = listenMarker;
            _unlistenMarker       = unlistenMarker;
            _itemsDb              = itemsDb;
            _collectItems         = collectItems;
            _statisticsAdd        = statisticsAdd;
            _updateInterfaceTree  = updateInterfaceTree;
            open.Listen(OnOpen);
            _backpackClose.Listen(OnClose);
            onSwimming.Listen(isSwim => _isSwim = isSwim);
        }

        private void OnClose()
        {
            // Seconds elapsed since the last accepted open, passed through RoundTime.
            var time = Other.TimeManager.RoundTime((DateTime.Now - _openTime).TotalSeconds);
            _analitics.Event("window.look." + Current.Name, new Dictionary<string, object>
            {
                { "Time", time }
            });
        }

        public void InitializeStation(UIStationComponent component)
        {
            var station = _stations.Find(component.Station);
            // Appending the component uid gives each placed copy of the same station its own
            // storage.
            var containers = station.Containers
                                    .Select(c => _factory.Container(c.Uid + component.Uid, c.Size))
                                    .ToArray();
            var entries = station.Entries
                                 .Select(e => _factory.Entry(e.Key + component.Uid, e))
                                 .ToArray();
            var instance = new StationInstance(component.Uid, station, containers, entries, _analitics, _collectItems, _statisticsAdd);
            _instances.Add(instance);
            var marker = new Marker(instance.Name + instance.Uid, component.Icon, component.transform.position + Vector3.up, 2.5f, true, false,
                                    () => { OnOpen(component); });
            // Numbered from the current group size: with one "Still" marker already present, the
            // new one gets "Still2".
            marker.SupportUid = NextSupportName(instance.Name);
            _listenMarker.Fire(marker);
            _stationMarkers.Add(instance.Name, marker);
            // On disposal the marker leaves its group, the rest are renumbered and the marker is
            // withdrawn, and then the instance and its containers are removed.
            component.Disposed += () =>
            {
                _stationMarkers.Remove(instance.Name, marker);
                UpdateMarkerName();
                _unlistenMarker.Fire(marker);
                if (instance != null) OnDestroyStation(instance);
            };
        }

        private string NextSupportName(string name)
        {
            if (_stationMarkers.ContainsKey(name))
            {
                return name + (_stationMarkers[name].Count + 1);
            }
            else
            {
                return name + "1";
            }
        }

        private void UpdateMarkerName()
        {
            foreach (var group in _stationMarkers)
            {
                // Numbers restart at 1 in each group, so if "Still2" is the only marker left in
                // its group, it becomes "Still1".
                var i = 1;
                foreach (var marker in group.Value)
                {
                    marker.SupportUid = group.Key + i;
                    i++;
                }                
            }
            _updateInterfaceTree.Fire();
        }

        private void OnOpen(UIStationComponent component)
        {
            // Opening is ignored entirely while the Swimming signal last reported true.
            if (_isSwim)
            {
                return;
            }
            _openTime  = DateTime.Now;
            var instance = _instances.Find(x => x.Uid == component.Uid);
            // Reopening an existing instance skips the ad preload and the open analytics event.
            if (instance != null)
            {
                _screenState.Fire(ScreenState.Station);
                Current = instance;
                _transitions.Backpack.Fire(instance.Kind);
                return;
            }
            // On the first open of a component without an instance, one is built and then looked
            // up again by uid.
            InitializeStation(component);
            Current = instance = FindInstance(component.Uid);
            _screenState.Fire(ScreenState.Station);
            _transitions.Backpack.Fire(instance.Kind);
            _advertise.Preload(Advertise.Video);

            _analitics.Event("player.station.open", new Dictionary<string, object>
            {
                { "name", instance.Name }
            });
        }

        private void OnDestroyStation(StationInstance station)
        {
            // Removes by uid, so any duplicate instances with that uid go too.
            _instances.RemoveAll(instance => instance.Uid == station.Uid);

            // Only the input and output storages are released from the factory here.
            if (station.StorageInput != null)
            {
                _factory.RemoveContainer(station.StorageInput.Uid);
            }
            if (station.StorageOutput != null)
            {
                _factory.RemoveContainer(station.StorageOutput.Uid);
            }
        }

        public StationInstance FindInstance(string uid)
        {
            // Returns null when no instance has the uid.
            return _instances.Find(instance => instance.Uid == uid);
        }
    }
}
