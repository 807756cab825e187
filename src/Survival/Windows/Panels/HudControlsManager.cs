/*
 * Runs the main HUD controls. It opens the pause, backpack, crafting and map screens, picks which
 * world activity the action button performs, drives hold-to-charge activities, and runs a timed
 * dublon offer paid out through a rewarded ad. Each Step first ticks the dublon timer. It then
 * either feeds the held press into the current lerp activity or scans the priority-sorted
 * activities for the first one actual for the last fired screen state. The screen state and the
 * in-use flag live in observables registered with ObserverManager. Listen and Unlisten are guarded
 * by _listen and may be called repeatedly.
 */
using System;
using System.Collections.Generic;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Joys;
using Acme.Localization.Controllers;
using Statistics;
using Statistics.Signals;
using UnityEngine.EventSystems;
using UnityEngine;
using Object = System.Object;
using Acme.Gui.Interfaces;
using Observer;
using Spreadsheets.Stepables;
using Survival.Controllers;
using Survival;
using Survival.Signals;
using Survival.Views;
using Survival.Views.UIView;
using Survival.Views.PrimitiveView.Models;
using Other;
using Other.UISupport;
using Observer.Models;
using LoadLevelManager;

namespace Survival.Windows.Panels
{
    public class HudControlsManager : IHud, IStepable
    {
        private readonly JoysPlayer _player;
        private readonly PlayerStatusManager _status;
        private readonly UIHudControlsPanel _view;
        private readonly IActivity[] _activities;
        private readonly AnalyticsManager _analytics;
        private readonly Transitions _transitions;
        private readonly HideBeltBar _onHideBeltBar;
        private readonly ScreenStateChange _screenState;
        private readonly Swimming _onSwimming;
        /// <summary>
        /// Last value fired on ScreenStateChange, whoever fired it; activities are checked against
        /// this value.
        /// </summary>
        private ScreenState _opened;
        /// <summary>
        /// Plain activity that acts when the action press is released; cleared whenever a lerp
        /// activity wins the scan.
        /// </summary>
        private IActivity _activity;
        /// <summary>
        /// Hold-to-charge activity. It is kept across Steps until it stops being actual, a
        /// different activity wins, or a swimming change arrives.
        /// </summary>
        private IActivityLerp _currentLerp;
        private bool _pressed;
        /// <summary>
        /// Whether the previous Step fed a held press into the lerp, so Release is sent only once
        /// after letting go.
        /// </summary>
        private bool _lastPressed;
        private SaveGameManager _saveGame;
        private readonly AddSpecialItem _addSpecial;
        private readonly RemoveSpecialItem _removeSpecial;
        private readonly PaidAdvertise _advertise;
        private readonly BannerController _banner;
        private readonly LocalizationManager _localization;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly StatisticsManager _statisticsManager;

        private readonly ObserverManager _observerManager;
        private Observable<ScreenState> _observableScreenState = new Observable<ScreenState>("ScreenState", true);
        private Observable<bool> _observableIsUseActivity = new Observable<bool>("UseActivity", true);

        private readonly ScreenMessage _addItemToScreen;
        private bool _listen;
        private bool _dublonActive;
        /// <summary>
        /// When the current dublon offer expires; only meaningful while _dublonActive is set.
        /// </summary>
        private DateTime _dublonTimeOut;
        /// <summary>
        /// True when no dublons had been collected before this offer, which changes the payout and
        /// shows the description.
        /// </summary>
        private bool _firstChest;
        /// <summary>
        /// Time of the last Listen, used by Unlisten to report how long the main screen was open.
        /// </summary>
        private DateTime _openTime;
        private readonly LevelManager _levelManager;

        public HudControlsManager(UIHudControlsPanel view, JoysPlayer player, PlayerStatusManager status,
            AnalyticsManager analytics, List<IActivity> activities, Swimming onSwimming, Transitions transitions,
            HideBeltBar onHideBeltBar, ScreenStateChange screenState, SaveGameManager saveGame,
            AddSpecialItem getSpecial, RemoveSpecialItem useSpecial, PaidAdvertise advertise, BannerController banner,
            LocalizationManager localization, StatisticsAdd statisticsAdd, StatisticsManager statisticsManager,
            ObserverManager observerManager, ScreenMessage addItemToScreen, LevelManager levelManager)
        {
            _view = view;
            _player = player;
            _status = status;
            _analytics = analytics;
            _onSwimming = onSwimming;
            _transitions = transitions;
            _onHideBeltBar = onHideBeltBar;
            _screenState = screenState;
            _saveGame = saveGame;
            _addSpecial = getSpecial;
            _removeSpecial = useSpecial;
            _advertise = advertise;
            _banner = banner;
            _localization = localization;
            _statisticsAdd = statisticsAdd;
            _statisticsManager = statisticsManager;
            _observerManager = observerManager;
            _addItemToScreen = addItemToScreen;
            _levelManager = levelManager;

            // Negating the comparison sorts by descending priority, so priorities 1, 5, 3 become
            // 5, 3, 1 and Step checks the highest first.
            activities.Sort((a, b) => -a.Priority.CompareTo(b.Priority));
            _activities = activities.ToArray();

            _observerManager.RegisterObservable(_observableIsUseActivity);
			_observerManager.RegisterObservable(_observableScreenState);

            // These two subscriptions last for the object's lifetime and are not undone by
            // Unlisten, so _opened keeps tracking screen changes made elsewhere.
            _addItemToScreen.Listen(_view.ShowItemGet);
            _screenState.Listen(s => _opened = s);
        }

        public string Uid { get { return $"Controls"; } }

        /// <summary>
        /// Reads and writes go through the observable, so every assignment reaches observers of
        /// ScreenState; _isUseActivity below works the same way for UseActivity.
        /// </summary>
        private ScreenState _state
        {
            get { return _observableScreenState.Value; }
            set { _observableScreenState.SetValue(value); }
        }

        private bool _isUseActivity
        {
            get { return _observableIsUseActivity.Value; }
            set { _observableIsUseActivity.SetValue(value); }
        }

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
            if (_listen)
                return;
            _listen = true;
            // The view subscribes before the None state is fired, so it receives the reset.
            _screenState.Listen(_view.OnScreenStateChange);
            _state = ScreenState.None;
            _screenState.Fire(_state);
            _view.Listen(_player, OnPause, OnMap, OnBackpack, OnCrafting, OnAction, OnPress, OnDubli);
            _onSwimming.Listen(OnSwimming);
            _onHideBeltBar.Listen(_view.OnHideBelt);
            _addSpecial.Listen(OnAddSpecial);
            // Start of this visit, reported as a rounded duration in Unlisten's analytics event.
            _openTime = DateTime.Now;
        }

        public void Unlisten()
        {
            if (!_listen)
                return;
            _listen = false;
            _view.Unlisten();
            _screenState.Unlisten(_view.OnScreenStateChange);
            _onSwimming.Unlisten(OnSwimming);
            _onHideBeltBar.Unlisten(_view.OnHideBelt);
            _addSpecial.Unlisten(OnAddSpecial);

            string time = TimeManager.RoundTime((DateTime.Now - _openTime).TotalSeconds);
            _analytics.Event("window.look.Main", new Dictionary<string, object>() { { "Time", time } });
        }

        private void OnMap()
        {
            _statisticsAdd.Fire("button.click.map", 1);
            _levelManager.LoadScene("Map");
        }

        private void OnAddSpecial(string item)
        {
            // Only the Dublon special starts an offer; other items are ignored here.
            if (item != "Dublon")
                return;

            var entry = _statisticsManager.GetEntry("player.collected.dublon");
            // A missing statistics entry counts the same as a total of zero.
            _firstChest = entry == null || entry.Total == 0;
            _dublonActive = true;
            // The offer lasts two minutes from now; DublonTick counts it down and expires it.
            _dublonTimeOut = DateTime.Now.AddMinutes(2);
            _view.SetDublonButton(true);
            if (_firstChest)
            {
                _view.ShowDublonDescription();
            }
        }

        private void OnDubli()
        {
            _advertise.Show(Advertise.Rewarded, OnCompleteVideo);
        }

        private void OnCompleteVideo(AdvertiseResult result)
        {
            switch (result)
            {
                case AdvertiseResult.Finished:
                    // A first chest pays a fixed 150. Otherwise Random.Range with int bounds
                    // excludes the upper bound, so the payout is 10 to 54.
                    int cashback = 0;
                    if (_firstChest)
                    {
                        cashback = 150;
                    }
                    else
                    {
                        cashback = UnityEngine.Random.Range(10, 55);
                    }

                    // The save, statistics, special item, analytics and view are all updated
                    // before the offer is ended.
                    _saveGame.GetPlayer().Dublon += cashback;
                    _statisticsAdd.Fire("player.collected.dublon", cashback);
                    _removeSpecial.Fire("Dublon");

                    _analytics.Event("special.item." + "dublon", new Dictionary<string, object>() { { "button", "click" } });

                    _dublonActive = false;
                    _view.SetDublonButton(false);
                    _view.ShowItemGet(new ItemAdd(UISupport.GetSprite("coins_chest_01"),
                        string.Format("+{0} {1}", cashback, _localization.Get("Dublon", "Name"))));
                    break;
                // A result that isn't Finished only closes the dublon view. _dublonActive stays
                // set, so the timer keeps running until it expires or a later ad finishes.
                case AdvertiseResult.Skipped:
                    _view.DublonClose();
                    break;
                case AdvertiseResult.Empty:
                    _view.DublonClose();
                    break;
                case AdvertiseResult.Error:
                    _view.DublonClose();
                    break;
                case AdvertiseResult.NoInternet:
                    _view.DublonClose();
                    break;
                // A result outside the listed cases throws.
                default:
                    throw new ArgumentOutOfRangeException(nameof(result), result, null);
            }
        }

        private void OnPause()
        {
            // Screen buttons are ignored while a lerp activity is in use. Otherwise each one
            // records the state, fires it so _opened and the view follow, logs ui.open and opens
            // its window.
            if (_isUseActivity)
                return;
            _state = ScreenState.Pause;
            _screenState.Fire(_state);
            _analytics.Event("ui.open", new Dictionary<string, object>() { { "name", "pause.open" } });
            _transitions.Pause.Fire();
        }

        private void OnBackpack()
        {
            if (_isUseActivity)
                return;
            _state = ScreenState.Backpack;
            _screenState.Fire(_state);
            _analytics.Event("ui.open", new Dictionary<string, object>() { { "name", "backpack.open" } });
            _transitions.Backpack.Fire("InventoryInfo");
        }

        private void OnCrafting()
        {
            if (_isUseActivity)
                return;
            _state = ScreenState.Crafting;
            _screenState.Fire(_state);
            _analytics.Event("ui.open", new Dictionary<string, object>() { { "name", "crafting.open" } });
            _transitions.Crafting.Fire(string.Empty);
        }

        public void Step()
        {
            DublonTick();
            // _isUseActivity follows whether the current lerp reports IsUse, and is assigned only
            // when the two differ.
            if (_isUseActivity != (_currentLerp != null && _currentLerp.IsUse()))
                _isUseActivity = !_isUseActivity;
            if (_isUseActivity)
            {
                // While the press is held, each Step presses the lerp and shows the returned
                // power. The first Step after release sends Release once and zeroes the power bar.
                if (_pressed)
                {
                    float power = _currentLerp.Press();
                    _view.SetPower(power);
                    _lastPressed = true;
                }
                else if (_lastPressed)
                {
                    _currentLerp.Release();
                    _lastPressed = false;
                    _view.SetPower(0);
                }

                // A lerp that is no longer actual for the current screen is dropped, and the next
                // Step goes back to scanning.
                if (!_currentLerp.IsActual(_opened)) _currentLerp = null;
            }
            else
            {

                // The scan starts with no activity. If none is actual, _activity stays null and
                // the icon keeps its last value.
                _activity = null;
                foreach (var activity in _activities)
                {
                    if (activity.IsActual(_opened))
                    {
                        _activity = activity;
                        // When a different activity wins, any held lerp that is not in use is
                        // dropped.
                        if (_currentLerp != null && _activity != _currentLerp) _currentLerp = null;
                        _view.SetAction(activity.Icon);
                        break;
                    }
                }

                // A lerp winner moves into _currentLerp and out of _activity, so it acts on press
                // down rather than on release.
                if (_activity is IActivityLerp)
                {
                    _currentLerp = (IActivityLerp)_activity;
                    _activity = null;
                }
            }
        }

        private void DublonTick()
        {
            if (!_dublonActive)
                return;
            var time = _dublonTimeOut - DateTime.Now;
            // Truncated whole seconds, so less than one second left counts as expired. Example:
            // 95.4 seconds left shows 01:35.
            if ((int)time.TotalSeconds > 0)
            {
                _view.SetDublonTime(string.Format("{0:00}:{1:00}", (int)time.TotalMinutes, time.Seconds));
            }
            else
            {
                // Expiry removes the special item and logs a fail event, the counterpart to the
                // click event logged on a finished ad.
                _removeSpecial.Fire("Dublon");
                _analytics.Event("special.item." + "dublon", new Dictionary<string, object>() { { "button", "fail" } });
                _dublonActive = false;
                _view.SetDublonButton(false);
            }
        }

        private void OnSwimming(bool isSwim)
        {
            // A swimming change in either direction drops the lerp and resets the press display.
            _currentLerp = null;
            _lastPressed = false;
            _view.SetPower(0.0f);
        }

        private void OnAction()
        {
        }

        private void OnPress(bool press, PointerEventData eventData)
        {
            _pressed = press;
            // The touchpad is notified of every press and release before the activity logic runs.
            _view.LookTouchpad.OnActivityPresed(eventData, 0.4f);
            if (press)
            {
                // Press down starts the current lerp; release instead fires the plain activity
                // through OnPress().
                if (_currentLerp != null)
                {
                    _currentLerp.Act();
                }
            }
            else
            {
                OnPress();
            }
        }

        /// <summary>
        /// Public, so the action can also be fired without a pointer event. Does nothing when the
        /// last scan chose no plain activity.
        /// </summary>
        public void OnPress()
        {
            if (_activity != null)
            {
                _activity.Act();
            }
        }

        public bool IsPaused { get { return !_view.gameObject.activeInHierarchy; } }

        /// <summary>
        /// Open signals for the windows the HUD buttons launch, resolved from WindowsController
        /// when Zenject constructs this class.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<PauseManager> Pause;
            public readonly OpenSignal<CraftingManager, string> Crafting;
            public readonly OpenSignal<BackpackManager, string> Backpack;

            [Zenject.InjectAttribute]
            public Transitions(WindowsController window)
            {
                Pause = window.Window<PauseManager>();
                Crafting = window.Window<CraftingManager, string>();
                Backpack = window.Window<BackpackManager, string>();
            }
        }
    }
}
