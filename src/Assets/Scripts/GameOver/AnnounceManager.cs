/*
 * Opens the updates announcement window once, when Zenject calls Initialize after construction.
 * The nested Transitions class asks the windows controller for that window's open signal, and
 * Initialize fires it.
 */
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Survival.Windows;
using UnityEngine;
using Zenject;
using Object = System.Object;

namespace Survival.Map
{
    public class AnnounceManager : IInitializable
    {
        private readonly IDataService _dataService;
        private readonly Transitions _transitions;
        private readonly MapSignals.ZoomIn _zoomIn;
        private bool _anounceOpened;

        public AnnounceManager(
            IDataService dataService,
            Transitions transitions
        )
        {
            _dataService = dataService;
            _transitions = transitions;
        }

        public void Initialize()
        {
            Anounce();
        }

        private void Anounce()
        {
            _transitions.Announce.Fire();
        }

        /// <summary>
        /// Zenject builds this with the windows controller. The signal is fetched once here and
        /// reused by every later Fire.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<UpdatesAnnounceManager> Announce;

            [Inject]
            public Transitions(WindowsController window)
            {
                Announce = window.Window<UpdatesAnnounceManager>();
            }
        }
    }
}
