/*
 * Runs the backpack screen, whose main pane always holds the "DragInventory" panel next to one
 * secondary panel chosen by uid. Open swaps the secondary panel, and Listen and Unlisten forward
 * to the view and to both panels. OnClose logs or signals the close, resets the screen state and
 * fires the back transition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Other;
using Survival.Signals;
using Survival.Views;
using Survival.Widgets;
using Zenject;

namespace Survival.Windows
{
    public class BackpackManager : AbstractWindowManager, IOpen<string>
    {
        private readonly UIBackpackView _view;

        private readonly Transitions _transitions;

        private readonly IBackpack _inventory;

        private readonly List<IBackpack> _panels;

        /// <summary>
        /// Starts with an empty handler, so it can be invoked without a null check.
        /// </summary>
        public event Action Close = () => { };

        private readonly ScreenStateChange _stateChange;

        private readonly AnalyticsManager _analitics;

        private readonly BackpackClose _backpackClose;

        private IBackpack _active;
        
        private DateTime _openTime;

        private string _panel;
        
        private readonly UIDragItem _dragItem;

        public BackpackManager(UIBackpackView view, Transitions transitions, List<IBackpack> panels, ScreenStateChange stateChange, AnalyticsManager analitics, BackpackClose backpackClose, UIDragItem dragItem) : base(view)
        {
            _view = view;
            _transitions = transitions;
            _panels = panels;
            _stateChange = stateChange;
            _analitics = analitics;
            _backpackClose = backpackClose;
            dragItem.gameObject.SetActive(true);
            
            // The inventory is looked up before it is removed, so Open can never pick it as the
            // secondary panel. Single throws unless exactly one panel has that uid.
            _inventory = Find("DragInventory");
            _panels.Remove(_inventory);

            foreach (var panel in _panels)
            {
                D.Log("PANEL", panel.Uid);
            }
        }

        public void Open(string panel)
        {
            // Detaches the previous secondary panel before the new one is attached in its place.
            _active?.Detach();
            _panel = panel;
            _view.AttachMain(_inventory);
            _active = Find(panel);
            _view.AttachSecondary(_active);
        }

        private IBackpack Find(string search)
        {
            return _panels.Single(x => x.Uid == search);
        }

        public override void Listen()
        {
            // The open time feeds the duration that OnClose sends.
            _openTime = DateTime.Now;
            _view.Listen(OnClose);
            _active?.Listen();
            _inventory.Listen();
        }

        public override void Unlisten()
        {
            _view.Unlisten();
            _active?.Unlisten();
            _inventory.Unlisten();
        }

        public class Transitions
        {
            public readonly OnBack Back;

            [Inject]
            public Transitions(WindowsController window, OnBack onBack)
            {
                Back = onBack;
            }
        }

        public void OnClose()
        {
            // Only the "InventoryInfo" panel reports its view duration to analytics, and every
            // other panel fires BackpackClose instead. Both paths then clear the screen state and
            // go back.
            if (_panel == "InventoryInfo")
            {
                var time = TimeManager.RoundTime((DateTime.Now - _openTime).TotalSeconds);
                _analitics.Event("window.look." + _panel, new Dictionary<string, object> { { "Time", time } });
            }
            else
            {
                _backpackClose.Fire();
            }
            
            _stateChange.Fire(ScreenState.None);
            _transitions.Back.Fire();
        }
    }
}
