/*
 * Update-announcement window that fills its view with localized version, header and content text,
 * the content formatted with the application version. Closing reports the rounded seconds the
 * window stayed open and fires the back signal; the More button opens the first social network
 * listed in localization.
 */
using Acme.Analytics;
using Acme.Gui.Signals;
using Other;
using Survival.Map;
using Survival.Views;
using Acme.Gui.Abstractions;
using Acme.Localization.Controllers;
using System;
using UnityEngine;

namespace Survival.Windows
{
    public class UpdatesAnnounceManager : AbstractWindowManager
    {
        private readonly UIUpdatesAnnounceView _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private readonly AnalyticsManager _analytics;
        private readonly SidePanelManager.Settings _settings;
        private DateTime _openTime;

        public UpdatesAnnounceManager(UIUpdatesAnnounceView view, OnBack onBack, LocalizationManager localization,
			AnalyticsManager analytics, SidePanelManager.Settings settings) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
            _analytics = analytics;
            _settings = settings;
        }

        public override void Listen()
        {
			string version = _localization.Get("GameOver", "Version");
			string header = _localization.Get("UpdatesAnnounce", "Header");
            // The localized content is a format string whose {0} receives Application.version.
            string content = string.Format(_localization.Get("UpdatesAnnounce", "Content"),Application.version);

            _view.Set(version, header, content);
            _view.Listen(OnClose, OnMore);
            _openTime = DateTime.Now;
        }

		private void OnClose() {
			var time = TimeManager.RoundTime((DateTime.Now - _openTime).TotalSeconds);
			_analytics.Event("window.look.Announce",new System.Collections.Generic.Dictionary<string, object>{{"Time",time}});
			_onBack.Fire();
        }

        private void OnMore()
        {
            var ids = _localization.Get("Social.Networks");
            // Ids are comma-separated with empty entries dropped, e.g. ",a,,b" gives a and b; only
            // the first is used and it must match a SocialButtons Id.
            string[] socials = ids.Split(new char[] { ','}, StringSplitOptions.RemoveEmptyEntries);
            var link = _settings.SocialButtons.Find((f) => f.Id == socials[0]).Url;

            // The resolved URL is logged as a social.click event before Unity opens it.
            _analytics.Event("social.click", new System.Collections.Generic.Dictionary<string, object> {{"url", link}});
            Application.OpenURL(link);
		}
    }
}
