/*
 * Fills the craft info panel for the recipe picked through the recipe select signal and queues
 * that recipe when the panel's craft action fires. SetRecipe builds requirement icons against
 * current inventory counts and decides whether the panel shows a level lock, a full-inventory
 * message or the craft button. OnCraft rechecks with the crafting queue, applies, reports the
 * craft, then calls SetRecipe again so the counts reflect consumed ingredients. Attach must run
 * before a recipe is selected, because SetRecipe reads the player loaded there.
 */
using Acme.Analytics;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Acme.Gui.Controllers;
using Containers.Controllers;
using Save.Models;
using Survival.Controllers;
using Survival.Interfaces;
using Survival.Signals;
using Survival.Views.Panels;
using System.Collections.Generic;
using System.Linq;
using Things;
using Things.Models;
using UnityEngine;
using Statistics.Signals;
using Debug = Acme.Debug;

namespace Survival.Windows.Panels
{
    public class CraftInfoManager : ICrafting
    {
        /// <summary>
        /// SetRecipe sets both _selected and _current to the same recipe; OnCraft refuses while
        /// _selected is still null.
        /// </summary>
        private Recipe _selected;
        private readonly UICraftInfoPanel _panel;
        private readonly Items _db;
        private readonly CraftingQueue _queue;
        private readonly StackContainer _inventory;
        private readonly LocalizationManager _localization;
        private readonly RecipeSelect _onSelect;
        private readonly ItemCrafted _onCrafted;
        private readonly StatisticsInc _statisticsInc;
        private readonly SaveGameManager _saveGame;
        private PlayerJson _player;
        private readonly AnalyticsManager _analytics;
        /// <summary>
        /// Craft amount; it starts at 1 and is not changed within this class.
        /// </summary>
        private int _quantity = 1;

        private Recipe _current;

        public CraftInfoManager(
            UICraftInfoPanel panel,
            Items db,
            AnalyticsManager analytics,
            CraftingQueue queue,
            StackContainer inventory,
            LocalizationManager localization,
            RecipeSelect onSelect,
            StatisticsInc statisticsInc,
            SaveGameManager saveGame,
            ItemCrafted onCrafted)
        {
            _analytics = analytics;
            _queue = queue;
            _inventory = inventory;
            _localization = localization;
            _onSelect = onSelect;
            _statisticsInc = statisticsInc;
            _saveGame = saveGame;
            _onCrafted = onCrafted;
            _panel = panel;
            _db = db;
        }

        public string Uid => "CraftInfo";

        public void Attach(Transform parent)
        {
            _panel.Attach(parent);
            _player = _saveGame.GetPlayer();
        }

        public void Detach()
        {
            _panel.Detach();
        }

        public void Listen()
        {
            _panel.Listen(OnCraft);
            _onSelect.Listen(SetRecipe);
        }

        public void Unlisten()
        {
            _panel.Unlisten();
            _onSelect.Unlisten(SetRecipe);
        }

        /// <summary>
        /// Returns false with no side effects when nothing is selected or the queue check fails.
        /// Only a successful Apply fires the crafted signal, the statistics counter and the
        /// analytics event, whose ingredients map goes from thing uid to amount text.
        /// </summary>
        private bool OnCraft()
        {
            if (_quantity < 1 || _selected == null)
                return false;
            if (!_queue.Check(_selected, _quantity))
                return false;
            _queue.Apply(_selected, _quantity);
            _onCrafted.Fire();
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                {"type", _selected.Kind.ToString()},
                {"item", _selected.Uid},
                {"quantity", _quantity.ToString()},
                {
                    "ingredients",
                    _selected.Ingredients.ToDictionary(t => t.Thing.Uid, t => t.Amount.ToString())
                }
            };
            _statisticsInc.Fire("craft.item." + _selected.Uid);
            _analytics.Event("game.craft.item", parameters);
            SetRecipe(_current);
            return true;
        }

        void SetRecipe(Recipe recipe)
        {
            _current = recipe;
            var icons = new List<UICraftInfoPanel.Icon>();
            _selected = recipe;
            foreach (var ingredient in recipe.Ingredients)
            {
                icons.Add(new UICraftInfoPanel.Icon()
                {
                    Sprite = _db.Get(ingredient.Thing).Icon,
                    Require = ingredient.Amount,
                    Total = _inventory.Count(ingredient.Thing)
                });
            }

            // Only the first tool is shown, with a requirement of one.
            if (recipe.Tools.Length > 0)
            {
                icons.Add(new UICraftInfoPanel.Icon()
                {
                    Sprite = _db.Get(recipe.Tools[0]).Icon,
                    Require = 1,
                    Total = _inventory.Count(recipe.Tools[0])
                });
            }
            _panel.SetInfo(_localization.Get(recipe.Uid, "Name"), _localization.Get(recipe.Uid, "Description"),
                recipe.Icon, icons.ToArray());
            
            // The level lock takes precedence over the space check, which takes precedence over
            // the craft button. The level shown is recipe.Level + 1, the same offset the
            // experience bar applies to the player's level.
            if (_player.Level < recipe.Level)
            {
                _panel.SetLevel(recipe.Level + 1);
            }
            else if (!_inventory.IsEnoughSpace(recipe.Result.Thing, recipe.Result.Amount))
            {
                _panel.SetPanel(_localization.Get("Inventory", "Full"));
            }
            else
            {
                _panel.SetCraft(_queue.Check(recipe, 1));
            }
        }
    }
}
