/*
 * Keeps the player's experience and level in the saved player data and paints them on the HUD
 * status bar. It subscribes to the add-experience signal in its constructor, so experience is
 * counted independently of the panel lifecycle methods, which are empty. Initialize clamps the
 * stored level and paints the starting level and progress.
 */
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Gui.Interfaces;
using Save.Models;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views.Panels;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    public class ExpirienceManager : IHud, IInitializable
    {
        private readonly UIHudStatusBar _view;
        private readonly AddExpirience _addExpirience;
        private readonly PlayerLevels _levels;
        private readonly PlayerManager _playerManager;
        private readonly AnalyticsManager _analytics;

        public ExpirienceManager(
            UIHudStatusBar view, 
            AddExpirience addExpirience, 
            PlayerLevels levels, 
            PlayerManager playerManager,
            AnalyticsManager analytics)
        {
            _view = view;
            _addExpirience = addExpirience;
            _levels = levels;
            _playerManager = playerManager;
            _analytics = analytics;
            _addExpirience.Listen(AddExpirience);
        }

        private PlayerJson Player => _playerManager.GetPlayerJson();
        private float ExpirienceForLevel => _levels.Levels[Player.Level].Expirience;
        private int CraftPointsForLevel => _levels.Levels[Player.Level].CraftPoints;
        /// <summary>
        /// Reaching the current level's threshold levels up and re-adds the overflow, which may
        /// level up again. With a threshold of 100, 90 plus 30 gives 120, so UpLevel runs and 20 is
        /// added at the new level. The overflow is truncated to an int, and nothing happens once
        /// Level + 1 reaches the number of levels.
        /// </summary>
        private float CurrentExpirience
        {
            get => Player.CurrentExpirience;
            set
            {
                Player.CurrentExpirience = value;
                if (_levelMax > _level && CurrentExpirience >= ExpirienceForLevel)
                {
                    var overExperience = CurrentExpirience - ExpirienceForLevel;
                    UpLevel();
                    AddExp((int)overExperience);
                }
            }
        }
        private int _levelMax => _levels.Levels.Length;
        /// <summary>
        /// The one-based level shown on the HUD, capped at the number of levels.
        /// </summary>
        private int _level => Mathf.Min(Player.Level + 1, _levelMax);

        public string Uid => "Expirience";

        public void Attach(Transform parent)
        {
            
        }

        public void Detach()
        {
            
        }

        public void Listen()
        {
            
        }

        public void Unlisten()
        {
            
        }

        private void Show(int amount)
        {
            _view.ShowExpirience($"+ {amount}");
        }

        void AddExpirience(int amount)
        {
            Show(amount);
            AddExp(amount);
        }

        void AddExp(int amount)
        {
            CurrentExpirience += amount;
            _view.SetProgress(CurrentExpirience / ExpirienceForLevel);
        }

        /// <summary>
        /// Craft points are read after the increment, so they come from the new level's entry.
        /// Experience is reset to 0 before the HUD and analytics receive the one-based level.
        /// </summary>
        void UpLevel()
        {
            if (Player.Level >= _levels.Levels.Length - 1)
                return;
            Player.Level++;
            Player.Points += CraftPointsForLevel;
            CurrentExpirience = 0;

            var level = _level;
            _view.SetLevel(level);

            Dictionary<string, object> parameters =
                new Dictionary<string, object>()
                {
                    {"Level", level.ToString()}
                };
            _analytics.Event("player.level.up", parameters);
        }

        /// <summary>
        /// Clamping Level to the last index keeps the Levels lookups used for thresholds and craft
        /// points in range.
        /// </summary>
        public void Initialize()
        {
            if (Player.Level >= _levels.Levels.Length - 1)
                Player.Level = _levels.Levels.Length - 1;
            _view.SetLevel(_level);
            _view.SetProgress(CurrentExpirience / ExpirienceForLevel);
        }
    }
}
