/*
 * Runs the reward-box screen of the game-over flow, and the constructor already does the setup. It
 * marks the player as a new game, reads the stored player data and picks one ingredient for each
 * configured box, from the stored containers while enough remain and otherwise from a fallback
 * list. It then reveals the boxes one by one. Free boxes open on a click and video boxes open
 * after a rewarded ad succeeds, and each opened ingredient goes into SavedItems. The restart
 * button writes the player data back and then loads the Map scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.Advertising.Signals;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Containers.Models;
using DG.Tweening;
using LoadLevelManager;
using Save.Models;
using Statistics;
using Survival.Controllers;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.GameOver
{
    public class BoxesWindowManager : AbstractWindowManager
    {
        private readonly PaidAdvertise _advertise;
        private readonly RegularAdvertise _regularAdvertise;
        private readonly BannerController _banner;
        private readonly OnComplete _onComplete;

        private readonly LevelManager _levelManager;
        private readonly Items _db;
        private readonly BoxesWindowView _view;
        private readonly Settings _settings;
        private readonly BoxView _prefab;

        private readonly IDataService _service;
        private readonly AnalyticsManager _analytics;
        private readonly StatisticsManager _statisticsManager;

        /// <summary>
        /// Box views in creation order. A box's position in this list is the index it reports and
        /// its index into _ingredientsList.
        /// </summary>
        private readonly List<BoxView> _boxes = new List<BoxView>();
        /// <summary>
        /// Box indices already sent to analytics, so each box is reported only on its first click.
        /// </summary>
        private readonly List<int> _analyticsEvent = new List<int>();

        private Ingredient[] _ingredientsList;
        private readonly PlayerManager _playerManager;

        private PlayerJson _player;

        private PlayerJson _playerJson;
        /// <summary>
        /// Seed for the next pick's System.Random, raised after each pick. For the same data, the
        /// picks come out the same on every run.
        /// </summary>
        private int _seed = 1;
        private int _selected;

        public BoxesWindowManager(LevelManager levelManager, Items db, BoxesWindowView view, Settings settings,
            BoxView prefab, PaidAdvertise advertise,
            RegularAdvertise regularAdvertise, BannerController banner, IDataService service,
            AnalyticsManager analytics, StatisticsManager statisticsManager, PlayerManager playerManager) : base(view)
        {
            _levelManager = levelManager;
            _db = db;
            _view = view;
            _settings = settings;
            _prefab = prefab;
            _advertise = advertise;
            _regularAdvertise = regularAdvertise;
            _banner = banner;
            _service = service;
            _analytics = analytics;
            _statisticsManager = statisticsManager;
            _playerManager = playerManager;
            Initialize();
        }

        private static bool HasInternet => Application.internetReachability != NetworkReachability.NotReachable;

        private void OnNewGame()
        {
            _player = _playerManager.GetPlayerJson();
            _player.RespawnType = RespawnType.NewGame;
            _playerManager.RemoveAllContainers();
            SavePlayer();
            _analytics.Event("player.respawn", new Dictionary<string, object> {{"type", "NewGame"}});
        }

        private void SavePlayer()
        {
            _player.IsDie = true;
            _player.SavedItems = new List<Ingredient>();
            _playerManager.Save();
        }

        private void Initialize()
        {
            var index = 0;
            OnNewGame();
            _playerJson = _service.GetObject<PlayerJson>("Player.Data");

            // Gathers the cells of every stored container into one pool and drops cells whose U is
            // empty.
            var inventory = new CellsData();
            foreach (var storageJson in _playerJson.Containers)
                inventory.AddRange(storageJson.C);


            var filtered = inventory.Cells.Where(cell => cell.U != string.Empty);
            inventory.Cells = filtered.ToList();

            var allItems = new CellsData(_settings.Ingredients);

            _playerJson.SavedItems = new List<Ingredient>();

            _ingredientsList = new Ingredient[_settings.Boxes.Length];
            foreach (var kind in _settings.Boxes)
            {
                var box = _view.Create(_prefab);
                var ingredient = default(Ingredient);
                // This is checked for every box. The inventory is used only while it holds more
                // than one cell and at least one of them isn't a Hook. Picks are removed, so with
                // three boxes and two usable cells, box 0 takes one cell and leaves one, and boxes
                // 1 and 2 come from the fallback pool.
                if (inventory != null && inventory.Cells.Count > 1 && inventory.Cells.Any(cell => cell.U != "Hook"))
                    ingredient = GetRandomItemInInventory(inventory);
                else
                    ingredient = GetRandomItem(allItems);
                ingredient.Item = _db.Get(ingredient.Thing);

                _ingredientsList[index] = ingredient;

                box.Set(index, kind == BoxKind.Video, ingredient.Item.Icon, ingredient.Amount.ToString());
                _boxes.Add(box);
                index++;
                box.gameObject.SetActive(false);
            }

            // Reveals box 0 after 1 s and each later box 0.2 s after the one before it: 1.0, 1.2,
            // 1.4 s and so on.
            var delay = 1f;

            foreach (var box in _boxes)
            {
                DOVirtual.DelayedCall(delay, () => { box.gameObject.SetActive(true); });
                delay += 0.2f;
            }

            if (!HasInternet) _view.NoInternet();
        }

        /// <summary>
        /// Picks a random non-Hook cell and removes it from the pool, so no inventory cell is
        /// handed out twice. The loop ends only because the caller has checked that a non-Hook cell
        /// exists.
        /// </summary>
        private Ingredient GetRandomItemInInventory(CellsData cells)
        {
            CellData cell = null;
            var random = new System.Random(_seed++);

            var index = 0;
            do
            {
                index = random.Next(0, cells.Cells.Count);
                cell = cells.Cells[index];
            } while (cell.U == "Hook");

            cells.Cells.RemoveAt(index);

            return new Ingredient
            {
                Thing = new ThingType(cell.U),
                Amount = cell.Q
            };
        }

        /// <summary>
        /// Makes the same pick over the fallback pool, but the cell stays in place, so boxes may
        /// repeat. Settings.Ingredients must hold a non-Hook entry, otherwise the loop never ends.
        /// </summary>
        private Ingredient GetRandomItem(CellsData cells)
        {
            CellData cell;
            var random = new System.Random(_seed++);

            do
            {
                cell = cells.Cells[random.Next(0, cells.Cells.Count)];
            } while (cell.U == "Hook");

            return new Ingredient
            {
                Thing = new ThingType(cell.U),
                Amount = cell.Q
            };
        }

        public override void Listen()
        {
            _view.Listen(OnRestart);
            foreach (var box in _boxes) box.Listen(OnClick, OnComplete);
        }

        public override void Unlisten()
        {
            foreach (var box in _boxes) box.Unlisten();
            base.Unlisten();
        }

        /// <summary>
        /// Handles a click on the box at this index. If its ingredient is already in SavedItems,
        /// the box has been opened and the click is ignored. A free box opens at once and saves its
        /// ingredient. A video box shows a rewarded ad and waits for OnCompleteVideo.
        /// </summary>
        private void OnClick(int index)
        {
            if (_playerJson.SavedItems.Contains(_ingredientsList[index])) return;

            if (HasInternet)
                _view.HasInternet();

            if (_boxes[index].Video)
            {
                _selected = index;

                var box = _boxes[index];

                // On Success nothing happens here, because opening and saving are left to the
                // callback, which receives this box. The other results lock the box or show the
                // loading state.
                switch (_advertise.Show(Advertise.Rewarded, result => { OnCompleteVideo(result, box); }))
                {
                    case AdvertiseResult.Success:
                        break;

                    case AdvertiseResult.NoInternetConnection:
                        box.Locked();
                        _view.NoInternet();
                        break;

                    case AdvertiseResult.Wait:
                        box.IsLoading(true);
                        break;

                    case AdvertiseResult.NotLoaded:
                        box.Locked();
                        break;
                }
            }
            else
            {
                _boxes[index].Open();
                _playerJson.SavedItems.Add(_ingredientsList[index]);
            }

            if (!_analyticsEvent.Contains(index))
            {
                _analytics.Event("GameOver.Boxes", new Dictionary<string, object>
                {
                    {"BoxVideo", _boxes[index].Video.ToString()},
                    {"BoxPlace", index.ToString()}
                });

                _analyticsEvent.Add(index);
            }
        }

        /// <summary>
        /// Called from BoxView.Open each time a box opens. It sets the view's Button animator flag.
        /// </summary>
        private void OnComplete()
        {
            _view.AddButton();
        }

        /// <summary>
        /// Handles the rewarded ad result for a video box. The ingredient is found through the
        /// box's position in _boxes, not through _selected. A new rewarded ad is preloaded whatever
        /// the result.
        /// </summary>
        private void OnCompleteVideo(AdvertiseResult kind, BoxView box)
        {
            box.IsLoading(false);

            if (kind == AdvertiseResult.Success)
            {
                box.Open();
                _playerJson.SavedItems.Add(_ingredientsList[_boxes.IndexOf(box)]);
            }
            else
            {
                box.Locked();
            }


            _advertise.Preload(Advertise.Rewarded);
        }

        private void OnRestart()
        {
            SaveIngredients();
            Unlisten();
            _banner.Hide();
            _regularAdvertise.Show(Advertise.GameOver);
            Hide(GoTo);
        }

        private void GoTo()
        {
            _levelManager.LoadScene("Map");
        }

        /// <summary>
        /// Writes the reward into the stored player data. On a new game, Player.Data and
        /// Builder.Data are deleted and the player is rebuilt with only IsDie, RespawnType and the
        /// saved items. The conversions count read before the deletes is written back after them.
        /// </summary>
        private void SaveIngredients()
        {
            var conversions = _service.GetInt("conversions", 0);
            if (_playerJson.RespawnType == RespawnType.NewGame)
            {
                _service.Delete("Player.Data");
                _service.Delete("Builder.Data");
                _playerJson = new PlayerJson { IsDie = true, RespawnType = RespawnType.NewGame, SavedItems = _playerJson.SavedItems };
            }

            _service.SetInt("conversions", conversions);

            // Bonus ingredients are added only when this statistic equals exactly 4.
            if (_statisticsManager.Get("shark.destroyBuild") == 4)
                foreach (var newbieBonusIngredient in _settings.NewbieBonusIngredients)
                    _playerJson.SavedItems.Add(newbieBonusIngredient);

            _service.SetObject("Player.Data", _playerJson);

            _service.Save();
        }

        /// <summary>
        /// Boxes sets how many boxes appear and which ones need a video. Ingredients is the
        /// fallback pool.
        /// </summary>
        [Serializable]
        public class Settings
        {
            public BoxKind[] Boxes;
            public Ingredient[] Ingredients;

            public Ingredient[] NewbieBonusIngredients;
        }

        public enum BoxKind
        {
            Free,
            Video
        }
    }
}
