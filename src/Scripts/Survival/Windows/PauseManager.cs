/*
 * Pause window that fires the pause signal on show, loads the current settings into the view, and
 * shows a pause ad and a bottom banner; hiding removes the banner and preloads the next pause ad.
 * Listen records the open time so closing can report how long the window stayed open, save
 * settings, resume play and fire the back signal.
 */
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.Analytics;
using Acme.Gui.Signals;
using Other;
using Setting.Models;
using Survival.Signals;
using Survival.Views;
using Acme.Gui.Abstractions;
using Acme.Localization.Controllers;
using DG.Tweening;
using System;

namespace Survival.Windows
{
    public class PauseManager : AbstractWindowManager
    {
        private readonly UIPauseView _view;
        private readonly OnBack _onBack;
        private readonly GameSettings _settings;
        private readonly LocalizationManager _localization;
        private readonly Pause _onPause;
        private readonly AnalyticsManager _analytics;
        private readonly BannerController _banner;
        private readonly RegularAdvertise _advertise;
        private int _openCount;
        private DateTime _openTime;
        private Tween _bannerWait;

        public PauseManager(UIPauseView view, OnBack onBack, GameSettings settings, LocalizationManager localization,
			Pause onPause, AnalyticsManager analytics, BannerController banner, RegularAdvertise advertise) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _settings = settings;
	        _localization = localization;
	        _onPause = onPause;
	        _analytics = analytics;
	        _banner = banner;
	        _advertise = advertise;
        }

	    public override void Show()
	    {
			_openCount ++;
			_onPause.Fire(true);
		    _view.SetVibration(_settings.Vibration);
		    _view.SetGraphics(_settings.Graphics);
		    // The view's sensitivity control is offset by 0.5 from the stored setting and
		    // OnSensitivity adds it back, e.g. a stored 1.2 shows as 0.7.
		    _view.SetSensivity(_settings.Sensitivity - 0.5f);
			_view.SetVolume(_settings.Volume);
		    base.Show();
			_advertise.Show(Advertise.Pause);
			_banner.Show(BannerPosition.BottomCenter);
		}

	    public override void Hide(Action onComplete)
	    {
		    _banner.Hide();
			// Preloading on hide readies the ad for the next Show.
			_advertise.Preload(Advertise.Pause);
		    base.Hide(onComplete);
	    }

		public override void Listen()
        {
	        _openTime = DateTime.Now;
			_view.Listen(OnClose, OnVolume, OnSensitivity, OnLanguage, OnVibrate, OnGraphics);
        }

	    private void OnGraphics()
	    {
		    _view.SetGraphics(_settings.ToggleGraphics());
	    }

	    private void OnVibrate()
	    {
		    _view.SetVibration(_settings.ToggleVibration());
	    }

	    private void OnClose() {
			// Seconds open are rounded by TimeManager before being sent as the Time parameter.
			var time = TimeManager.RoundTime((DateTime.Now - _openTime).TotalSeconds);
			_analytics.Event("window.look.pause",new System.Collections.Generic.Dictionary<string, object>{{"Time",time}});
			// Settings are saved only here, so toggle and slider changes persist once the window
			// is closed through this handler.
			_settings.Save();
			_onPause.Fire(false);
		    _onBack.Fire();
	    }

	    private void OnLanguage()
	    {
		    _settings.NextLanguage();
	    }

		private void OnSensitivity(float value) {
            _settings.Sensitivity = value+0.5f;
        }

        private void OnVolume(float value) {
            _settings.Volume = value;
        }
    }
}
