/*
 * Runs the crafting screen, which combines the "Recipes" and "CraftInfo" panels. Listen attaches
 * both panels to the view, starts them, pauses the game and records the open time. Unlisten
 * detaches and stops them and then unpauses. Closing sends the time spent to analytics and fires
 * the back signal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Other;
using Survival.Controllers;
using Survival.Interfaces;
using Survival.Signals;
using Survival.Views;
using Zenject;

namespace Survival.Windows
{
    public class CraftingManager : AbstractWindowManager, IOpen<string>
    {
        private readonly UICraftingView _view;

        private readonly OnBack _onBack;

        private readonly List<ICrafting> _panels;

        private readonly Pause _onPause;

        private readonly AnalyticsManager _analitics;
        
        private DateTime _openTime;

        private readonly ICrafting _recipes;

        private readonly ICrafting _info;
        
        public CraftingManager(UICraftingView view, OnBack onBack, List<ICrafting> panels, Pause onPause, AnalyticsManager analitics) : base(view)
        {
            _panels = panels;
            _onPause = onPause;
            _analitics = analitics;
            
            // Single throws unless exactly one panel has each uid, so both panels must be
            // registered.
            _recipes = Find("Recipes");
            _info = Find("CraftInfo");
            
            _view = view;
            _onBack = onBack;
        }

        public override void Listen()
        {
            _view.AttachRecipes(_recipes);
            _view.AttachInfo(_info);
            _view.Listen(Close);
            _info.Listen();
            _recipes.Listen();
            _onPause.Fire(true);
            _openTime = DateTime.Now;
        }

        public override void Unlisten()
        {
            _view.DetachPanel(_info);
            _view.DetachPanel(_recipes);
            _view.Unlisten();
            _recipes.Unlisten();
            _info.Unlisten();
            _onPause.Fire(false);
        }

        private void Close()
        {
            // The seconds since Listen, rounded by TimeManager.
            var time = TimeManager.RoundTime((DateTime.Now - _openTime).TotalSeconds);
            _analitics.Event("window.look.craft", new Dictionary<string, object> { { "Time", time } });
            _onBack.Fire();
        }

        private ICrafting Find(string search)
        {
            return _panels.Single(x => x.Uid == search);
        }

        /// <summary>
        /// Treats the "Recipes" panel as a RecipesManager; any other type throws an
        /// InvalidCastException here.
        /// </summary>
        public void Open(string value)
        {
            ((Windows.Panels.RecipesManager) _recipes).FocusOnRecipie(value);
        }
    }
}
