/*
 * Runs the respawn choice after a death. Show prices the respawn from the global death count and
 * tops up a first-time player's dublons, and Listen wires the three buttons. Paying dublons saves
 * the player and loads the Game scene at once. A watched rewarded ad or a new game clears the
 * player's containers, saves, and opens the reward-box window.
 */
using System;
using System.Collections.Generic;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using LoadLevelManager;
using Save.Models;
using Statistics;
using Statistics.Models;
using Survival.Controllers;
using Survival.GameOver;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Windows
{
    public class RespawnWindowManager : AbstractWindowManager
    {
        private readonly RespawnWindowView _view;
        private readonly Transitions _transitions;
        private readonly PlayerManager _playerManager;
        private readonly LocalizationManager _localization;
        private readonly RegularAdvertise _regularAdvertise;
        private readonly PaidAdvertise _advertise;
        private readonly LoadLevelManager.LevelManager _levelManager;
        private readonly AnalyticsManager _analytics;
        private readonly StatisticsManager _statisticsManager;
        private readonly BannerController _banner;
        private PlayerJson _player;
        private int _deathCount;
        private int _respawnPrice;

        public RespawnWindowManager(RespawnWindowView view, Transitions transitions, PlayerManager playerManager,
            LocalizationManager localization,  RegularAdvertise regularAdvertise, StatisticsManager statisticsManager, BannerController banner, PaidAdvertise advertise, LevelManager levelManager, AnalyticsManager analytics) : base(view)
        {
            _view = view;
            _transitions = transitions;
            _playerManager = playerManager;
            _localization = localization;
            _regularAdvertise = regularAdvertise;
            _advertise = advertise;
            _levelManager = levelManager;
            _analytics = analytics;
            _statisticsManager = statisticsManager;
            _banner = banner;
            // Both ads are preloaded here, before any button can be pressed.
            _regularAdvertise.Preload(Advertise.GameOver);
            _advertise.Preload(Advertise.Rewarded);
        }

        public override void Show()
        {
            _player = _playerManager.GetPlayerJson();
            var deathGlobalEntry = _statisticsManager.GetGlobalEntry("player.death");
            // Without a death entry, the count is taken as 1. The price grows by 25 for each
            // earlier death: the first death costs 100, and the third costs 100 + 25 × 2 = 150.
            _deathCount = deathGlobalEntry == null ? 1 : deathGlobalEntry.Count;
            _respawnPrice = 100 + 25 * (_deathCount - 1);

            // On the first death, a player with fewer than 100 dublons is raised to exactly 100,
            // which equals that death's price, so the first paid respawn is always affordable.
            if (_deathCount == 1 && _player.Dublon < 100)
            {
                _player.Dublon = 100;
                _analytics.Event("player.dublon.bonus");
            }

            _view.SetPlayerDublon(_player.Dublon);
            _view.SetRespawnPrice(_respawnPrice);
            _view.SetDublonsVisible();

            base.Show();
        }

        public override void Listen()
        {
            _view.Listen(OnVideo, OnDublon, OnNewGame);

            // The tutorial animator state is used only on the first death.
            if (_deathCount == 1)
                _view.SetTutorial();
            else
                _view.SetMain();
        }

        /// <summary>
        /// New game clears the containers and moves on to the reward boxes without showing an ad.
        /// </summary>
        private void OnNewGame()
        {
            _player.RespawnType = RespawnType.NewGame;
            _playerManager.RemoveAllContainers();
            SavePlayer();
            _analytics.Event("player.respawn", new Dictionary<string, object> {{"type", "NewGame"}});
            Next();
        }

        /// <summary>
        /// Shared exit of the video and new-game routes. It stops the buttons, hides the banner and
        /// opens the reward-box window.
        /// </summary>
        public void Next()
        {
            _view.Unlisten();
            _banner.Hide();
            _transitions.Boxes.Fire();
        }

        /// <summary>
        /// Respawning for dublons keeps the player's containers, unlike the other two routes. With
        /// too few dublons, the button only shakes.
        /// </summary>
        private void OnDublon()
        {
            if (_player.Dublon >= _respawnPrice)
            {
                _banner.Hide();
                _player.Dublon -= _respawnPrice;
                _player.RespawnType = RespawnType.Dublon;
                _analytics.Event("player.respawn", new Dictionary<string, object> {{"type", "Dublon"}});
                GoToGame();
            }
            else
            {
                _view.BlockedDublon();
            }
        }

        private void OnVideo()
        {
            _advertise.Show(Advertise.Rewarded, OnVideoComplete);
        }

        /// <summary>
        /// Handles the rewarded ad result. Only Success respawns the player. Every listed failure
        /// shakes the video button while its listener stays in place, and an unlisted value throws.
        /// </summary>
        private void OnVideoComplete(AdvertiseResult result)
        {
            switch (result)
            {
                case AdvertiseResult.Success:
                    _player.RespawnType = RespawnType.Video;
                    _playerManager.RemoveAllContainers();
                    SavePlayer();
                    _analytics.Event("player.respawn", new Dictionary<string, object> {{"type", "Video"}});
                    Next();
                    break;
                case AdvertiseResult.NoInternetConnection:
                    _view.BlockedVideo();
                    break;
                case AdvertiseResult.Wait:
                    _view.BlockedVideo();
                    break;
                case AdvertiseResult.NotLoaded:
                    _view.BlockedVideo();
                    break;
                case AdvertiseResult.NotImplemented:
                    _view.BlockedVideo();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(result), result, null);
            }
        }

        /// <summary>
        /// Marks the player dead and empties SavedItems before saving through PlayerManager.
        /// </summary>
        private void SavePlayer()
        {
            _player.IsDie = true;
            _player.SavedItems = new List<Ingredient>();
            _playerManager.Save();
        }

        /// <summary>
        /// Saves before the scene load, so the paid respawn and the reduced dublons are stored
        /// before leaving.
        /// </summary>
        private void GoToGame()
        {
            SavePlayer();
            _levelManager.LoadScene("Game");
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
        /// Open signal for the reward-box window, fetched once from the windows controller by
        /// Zenject.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<BoxesWindowManager> Boxes;

            [Inject]
            public Transitions(WindowsController window)
            {
                Boxes = window.Window<BoxesWindowManager>();
            }
        }
    }
}
