/*
 * Lists the visible recipes, ordered by their Order value, in the recipes panel and fires the
 * RecipeSelect signal with the chosen recipe when a slot is tapped. FocusOnRecipie stores which
 * recipe the next Listen should focus, matched by uid.
 */
using System.Collections.Generic;
using System.Linq;
using Survival.Controllers;
using Survival.Interfaces;
using Survival.Signals;
using Survival.Views.Panels;
using Survival.Views.UIPanels;
using UnityEngine;
using Acme.Gui.Interfaces;
using Things.Models;

namespace Survival.Windows.Panels
{
    public class RecipesManager : ICrafting
    {
        private readonly UIRecipesPanel _view;
        private readonly RecipeSelect _onSelect;
        private readonly SaveGameManager _saveGame;
        private readonly List<Recipe> _recipes;
        private readonly Save.Models.PlayerJson _player;
        /// <summary>
        /// -1 means no focus: Listen resets the view instead of focusing an element.
        /// </summary>
        private int _index = -1;

        public RecipesManager(UIRecipesPanel view, Things.Models.Items items,
            RecipeSelect onSelect, SaveGameManager saveGame)
        {
            _onSelect = onSelect;
            _saveGame = saveGame;
            _player = saveGame.GetPlayer();
            // Recipes are filtered and sorted once at construction, so slot indexes from the view
            // map straight into this list.
            _recipes = new List<Recipe>(items.Recipes.Where(recipe=>recipe.IsVisible));
            _recipes.Sort((a,b)=>a.Order.CompareTo(b.Order));
            _view = view;
        }

        public string Uid { get { return "Recipes"; } }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _view.Listen(OnSlot, OnReset);

            _view.SetRecipes(_recipes);
            if (_index == -1)
                _view.Reset();
            else
            {
                _view.FocusElement(_index);
            }
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        private void OnSlot(int index)
        {
            _view.Select(index);

            _onSelect.Fire(_recipes[index]);
        }

        private void OnReset()
        {
        }

        public void FocusOnRecipie(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                _index = -1;
                return;
            }
            // FindIndex yields -1 for an unknown uid, which Listen treats the same as no focus.
            _index = _recipes.FindIndex(recipe => recipe.Uid == value);
        }
    }
}
