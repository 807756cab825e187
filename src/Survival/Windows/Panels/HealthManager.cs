/*
 * Runs the HUD hunger and thirst bar and its ad-based restore buttons. Each Step redraws the bar
 * from PlayerStatus and preloads a rewarded ad the first time either stat falls below 70 percent.
 * Each restore button and its status signal show below 50 percent and hide at or above it. A
 * button press picks the matching status and shows the ad. On a finished ad, that status rises by
 * half its maximum, capped at full.
 */
using System;
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Gui.Interfaces;
using Acme.Advertising;
using Acme.Advertising.Enums;
using UnityEngine;
using Spreadsheets.Stepables;
using Survival.Models;
using Survival.Signals;
using Survival.Views;
using Survival.Views.Panels;
using Survival.Widgets.Enums;
using Survival.Widgets.UI.Button;

namespace Survival.Windows.Panels
{
	public class HealthManager : IHud, IStepable
	{
		private readonly UIHudStatusBar _view;
		private readonly PlayerStatus _statusPlayer;
		private readonly PaidAdvertise _advertise;
		private readonly AnalyticsManager _analytics;
		private readonly StatusSignals _statusSignals;
		private readonly StatusManager _statusManager;
		/// <summary>
		/// Fractions of a stat's maximum. Below _preloadPercent an ad is preloaded, below
		/// _showButtonPercent the restore button shows, and _restoringPercent is how much a
		/// finished ad adds back.
		/// </summary>
		private readonly float _preloadPercent = 0.7f;
		private readonly float _showButtonPercent = 0.5f;
		private readonly float _restoringPercent = 0.5f;
		private RestoringType _restoringType;
		/// <summary>
		/// Set once and never cleared here, so the automatic preload happens at most once per
		/// instance across both stats.
		/// </summary>
		private bool _preloaded;
		private float _currentHungre;
		private float _currentThirst;
		/// <summary>
		/// Chosen when a button is pressed and read later by the ad callback, so the callback
		/// restores whichever status was picked last.
		/// </summary>
		private Status _currentStatus;
		private bool _showVideo;


		public HealthManager(UIHudStatusBar view, PlayerStatus statusPlayer, PaidAdvertise advertise,
			AnalyticsManager analytics, StatusSignals statusSignals, StatusManager statusManager)
		{
			_view = view;
			_statusPlayer = statusPlayer;
			_advertise = advertise;
			_analytics = analytics;
			_statusSignals = statusSignals;
			_statusManager = statusManager;
		}

		public string Uid { get { return $"Health"; } }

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
			_view.Listen(OnRestoringButton);
			_statusManager.Listen();
		}

		public void Unlisten()
		{
			_view.Unlisten();
			_statusManager.Unlisten();
		}

		public bool IsPaused { get { return !_view.gameObject.activeInHierarchy; } }
		public void Step()
		{
			_view.Refresh(_statusPlayer);

			// Ratio of current to maximum. Example: 40 of 100 gives 0.4, under both thresholds.
			// The ad is preloaded if it hasn't been yet, and the hunger button and Show signal
			// fire.
			_currentHungre = (float)_statusPlayer.Hunger.Value / (float)_statusPlayer.Hunger.Maximum;
			if(_currentHungre < _preloadPercent && !_preloaded)
			{
				_advertise.Preload(Advertise.Rewarded);
				_preloaded = true;

			}
			// Show or Hide fires on every Step, not only when the state changes.
			if (_currentHungre < _showButtonPercent)
			{
				_view.HungerRestoringActive(true);
				_statusSignals.Show.Fire(_statusPlayer.Hunger.Uid);
			}
			else
			{
				_view.HungerRestoringActive(false);
				_statusSignals.Hide.Fire(_statusPlayer.Hunger.Uid);
			}

			_currentThirst = (float) _statusPlayer.Thirst.Value / (float) _statusPlayer.Thirst.Maximum;
			if (_currentThirst < _preloadPercent && !_preloaded)
			{
				_advertise.Preload(Advertise.Rewarded);
				_preloaded = true;
			}
			if (_currentThirst < _showButtonPercent)
			{
				_view.ThirstRestoringActive(true);
				_statusSignals.Show.Fire(_statusPlayer.Thirst.Uid);
			}
			else
			{
				_view.ThirstRestoringActive(false);
				_statusSignals.Hide.Fire(_statusPlayer.Thirst.Uid);
			}
		}

		private void OnRestoringButton(RestoringType kind, UISimpleButton button)
		{
			switch (kind)
			{
				case RestoringType.Hunger:
					_currentStatus = _statusPlayer.Hunger;
					break;
				case RestoringType.Thirst:
					_currentStatus = _statusPlayer.Thirst;
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(kind), kind, null);
			}

			OnWatch(kind, button);
		}

		private void OnWatch(RestoringType type, UISimpleButton button)
		{
			// Show returns a result right away; the restore itself happens in the callback, which
			// receives the pressed button.
			var result = _advertise.Show(Advertise.Rewarded, x => { OnCompleteVideo(x, button); });
			Debug.Log($"[Restore] Result: {result}");
			switch (result)
			{
				case AdvertiseResult.Finished:
					break;
				case AdvertiseResult.Skipped:
					break;
				// An empty ad result only triggers another preload. Finished and Skipped do
				// nothing here, and any other result locks the pressed stat's button.
				case AdvertiseResult.Empty:
					_advertise.Preload(Advertise.Rewarded);
					break;
				default:
					ButtonLocked(type);
					break;
			}
		}

		private void OnCompleteVideo(AdvertiseResult result, UISimpleButton button)
		{
			if (result == AdvertiseResult.Finished)
			{
				// Adds half the maximum to the current fraction, caps it at 1 and truncates.
				// Example: 30 of 100 becomes 0.8, so 80; 70 of 100 becomes 1.2, capped to 100.
				_currentStatus.SetValue((int) (_currentStatus.Maximum * Mathf.Min((float)_currentStatus.Value / _currentStatus.Maximum + _restoringPercent, 1f)));
				
				_analytics.Event("player.status.restore", new Dictionary<string, object>() { { "restoretype", _currentStatus.Uid } });
			}
		}

		private void ButtonLocked(RestoringType type)
		{
			// Any type other than Hunger locks the thirst button.
			if (type == RestoringType.Hunger)
				_view.HungerRestoringLocked();
			else
				_view.ThirstRestoringLocked();
		}
	}
}
