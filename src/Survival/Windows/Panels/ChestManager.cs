/*
 * Provides the backpack panel for a chest station. Attach binds the view to the input storage of
 * the current station. Listen wires that storage into the shared selection manager, sets a
 * localized header and marks the cells already opened. A video request for a cell shows a paid
 * advertisement; on completion it stores the opening in the station's Data, updates the view and
 * reports it.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.Analytics;
using Acme.Gui.Interfaces;
using Acme.Helpers;
using Acme.Localization.Controllers;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Views.Panels;
using Survival.Widgets;
using UnityEngine;
using Zenject;
using Enumerable = System.Linq.Enumerable;

namespace Survival.Windows.Panels
{
    public class ChestManager : IBackpack
    {
        private readonly UIChestPanel _view;

        private readonly SelectionManager _selection;
        
        private readonly PaidAdvertise _advertise;

        private readonly StationManager _stations;

        private readonly LocalizationManager _localization;

        private readonly AnalyticsManager _analytics;
        
        private readonly UIDragItem _dragItem;

        /// <summary>
        /// Index of the cell whose video is playing; a second request before completion replaces
        /// it.
        /// </summary>
        private int _clicked;

        /// <summary>
        /// Set in Attach, so Attach must come before Listen, Unlisten and OnComplete.
        /// </summary>
        private StationInstance _instance;
        
        public ChestManager(UIChestPanel view, SelectionManager selection, PaidAdvertise advertise, StationManager stations, LocalizationManager localization, AnalyticsManager analytics, UIDragItem dragItem)
        {
            _view = view;
            _selection = selection;
            _advertise = advertise;
            _stations = stations;
            _localization = localization;
            _analytics = analytics;
            _dragItem = dragItem;
        }

        public string Uid => "Chest";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _instance = _stations.Current;
            _view.Set(_instance.StorageInput);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _selection.Listen(_view.Refresh);
            _selection.Register(_instance.StorageInput);
            // The header is the localized entry for the instance name within "Station.Chest".
            var header = _localization.Get("Station.Chest", _instance.Name);
            _view.Listen(header, OnClick, OnDrag, OnVideo, _dragItem);
            _selection.Refresh();
            
            for (var index = 0; index < _instance.Data.Length; index++)
            {
                // Data is read by array index here but by the key "Cell" + index in OnComplete, so
                // entry i must carry the key "Cell" + i.
                if (_instance.Data[index].Value == 1)
                {
                    _view.Deactivate(index, true);
                }
            }
            
            _view.Blink();
        }

        /// <summary>
        /// Mirrors Listen by removing the refresh callback and the storage registration.
        /// </summary>
        public void Unlisten()
        {
            _selection.Unlisten(_view.Refresh);
            _selection.Unregister(_instance.StorageInput);
            _view.Unlisten();
            _view.Off();
        }

        private void OnClick(int index, Containers.IStorage storage)
        {
            _selection.OnClick(index, storage);
        }
        
        private void OnDrag(int index, Containers.IStorage storage)
        {
            _selection.OnDrag(index, storage);
        }

        private void OnVideo(int index)
        {
            D.Log("Click", index);
            _clicked = index;
            _advertise.Show(Advertise.Chest, OnComplete);
        }

        private void OnComplete(Acme.Advertising.Enums.AdvertiseResult advertiseResult)
        {
            D.Log("Vidosik", _clicked, "is complete.", advertiseResult);

            var id = "Cell" + _clicked;
            // First throws if no entry has the key. A value of 1 is what Listen treats as already
            // opened.
            _instance.Data.First(x => x.Key == id).Value = 1;
            
            D.Log("VV", JsonUtility.ToJson(_instance.Data.First(x => x.Key == id)));
            
            _view.Deactivate(_clicked, false);
            _view.Refresh();
            
            // Reports which cell was opened.
            _analytics.Event("station.container.open", new Dictionary<string, object> { { "containerindex", _clicked.ToString() } });
        }
    }
}
