/*
 * First game-over window. It reads the local session statistics and the stored death reason, fills
 * the statistics view and shows a bottom banner. On Next it opens the respawn window. Both
 * game-over ads are preloaded at construction.
 */
using System.Collections.Generic;
using System.Globalization;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Save.Models;
using Statistics;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace Survival.GameOver
{
    public class StatisticsWindowManager : AbstractWindowManager
    {
        private readonly StatisticsWindowView _view;
        private readonly Transitions _transitions;
        private readonly IDataService _dataService;
        private readonly LocalizationManager _localization;
        private readonly StatisticsManager _statisticsManager;
        private readonly BannerController _banner;

        public StatisticsWindowManager(StatisticsWindowView view, Transitions transitions, IDataService dataService,
            LocalizationManager localization, RegularAdvertise regularAdvertise, StatisticsManager statisticsManager,
            BannerController banner, PaidAdvertise advertise) : base(view)
        {
            _view = view;
            _transitions = transitions;
            _dataService = dataService;
            _localization = localization;
            _statisticsManager = statisticsManager;
            _banner = banner;
            regularAdvertise.Preload(Advertise.GameOver);
            advertise.Preload(Advertise.Rewarded);
        }

        public override void Show()
        {
            var statistic = new List<long>();
            var player = _dataService.GetObject<PlayerJson>("Player.Data");

            // The game-time total is divided by 900 and then truncated by the long cast below. For
            // example, a total of 1349 gives 1.498…, which is shown as 1.
            var gameTime = _statisticsManager.GetLocalEntry("player.gameTime").Total / 900d;
            var sharkKills = _statisticsManager.GetLocalEntry("player.sharkKills").Total;
            var resourceCollected = _statisticsManager.GetLocalEntry("resource.collected.all").Total;

            // Order matters: the view reads index 0 as game time, 1 as shark kills and 2 as
            // collected resources.
            statistic.Add((long) gameTime);
            statistic.Add((long) sharkKills);
            statistic.Add((long) resourceCollected);

            // The heading is the localized GameOver.Reason text for the stored death value. It is
            // upper-cased with the invariant culture, so the result doesn't depend on the device
            // locale.
            var death = _localization.Get("GameOver.Reason", player.Death);
            _view.SetHeading(death.ToUpper(CultureInfo.InvariantCulture));
            _view.Show(statistic.ToArray());
            // The banner stays up into the respawn window, which hides it when leaving.
            _banner.Show(BannerPosition.Bottom);
            base.Show();
        }

        public override void Listen()
        {
            _view.Listen(OnNext);
        }

        /// <summary>
        /// Unhooks Next before firing, so a second click can't open the respawn window twice.
        /// </summary>
        private void OnNext()
        {
            _view.Unlisten();
            _transitions.Respawn.Fire();
        }

        private static void RateUs()
        {
            Application.OpenURL("market://details?id=com.example.app");
        }

        private void OnShare()
        {
            RateUs();
        }

        /// <summary>
        /// Open signals fetched once by Zenject. Only Respawn is fired here.
        /// </summary>
        public class Transitions
        {
            public OpenSignal<BoxesWindowManager> Boxes { get; set; }
            public readonly OpenSignal<RespawnWindowManager> Respawn;

            [Inject]
            public Transitions(WindowsController window)
            {
                Respawn = window.Window<RespawnWindowManager>();
                Boxes = window.Window<BoxesWindowManager>();
            }
        }
    }
}
