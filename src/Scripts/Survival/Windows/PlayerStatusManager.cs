/*
 * Applies survival stats on each late step while the game isn't paused, updating hunger, thirst
 * and health in that order. Hunger and thirst report damage through the Damage signal, which this
 * class also handles by lowering health, firing Die at zero, vibrating and recording a per-kind
 * statistic. Subscriptions are made in the constructor and all are released when the level
 * unloads.
 */
using Survival.Models;
using Survival.Signals;
using Things.Models;
using UnityEngine;
using Things.Enums;
using Statistics.Signals;
using Acme.Analytics;
using Setting.Models;
using LoadLevelManager.Signals;
using Spreadsheets.Stepables;

namespace Survival.Windows {
	public class PlayerStatusManager : ILateStepable {
		private readonly PlayerStatus _status;
		private readonly Consume _consume;
		private readonly Die _die;
		private readonly Survival.Signals.Damage _damage;
		private readonly Survival.Signals.Pause _onPause;
        private readonly StatisticsAdd _onStatisticsAdd;
		private readonly GameSettings _settings;
		private readonly UnLoadLevel _unLoadLevel;
		private bool _isPause;

        public PlayerStatusManager(PlayerStatus status, Consume consume, Die die, Survival.Signals.Damage damage, Survival.Signals.Pause onPause,
			StatisticsAdd onStatisticsAdd,  GameSettings settings, UnLoadLevel unLoadLevel) {
			_status = status;
			_consume = consume;
			_die = die;
			_damage = damage;
			_onPause = onPause;
            _onStatisticsAdd = onStatisticsAdd;
			_settings = settings;
			_unLoadLevel = unLoadLevel;
			_damage.Listen(OnDamage);
			_onPause.Listen(OnPause);
			Init();
		}

		private void OnPause(bool isPause) {
			_isPause = isPause;
		}

		private void OnDamage(string kind, int amount) {
			_status.Health.Apply(-amount);

			// Death is checked after the damage is applied; the statistic key lower-cases the
			// kind, e.g. "Hunger" becomes player.damage.hunger.
			if (_status.Health.Value == 0) {
				_die.Fire(kind);
			}
			_settings.HandleVibration();
			_onStatisticsAdd.Fire("player.damage."+kind.ToLower(), amount);
		}

		private void Init() {
			_status.Hunger.Listen(_damage.Fire);
			_status.Thirst.Listen(_damage.Fire);
			_consume.Listen(OnConsume);
			_unLoadLevel.Listen(Dispose);
		}

		private void Dispose() {
			_status.Hunger.Unlisten();
			_status.Thirst.Unlisten();
			_consume.Unlisten(OnConsume);
			_damage.Unlisten(OnDamage);
			_onPause.Unlisten(OnPause);
			_unLoadLevel.Unlisten(Dispose);
		}

		/// <summary>
		/// Always false, so the stepper never skips this; pausing is tracked through the Pause
		/// signal instead.
		/// </summary>
		public bool IsPaused { get { return false; } }

		public void LateStep() {
			if (_isPause) {
				return;
            }
			_status.Hunger.Update();
			_status.Thirst.Update();
			_status.Health.Update();
		}

		private void OnConsume(Item item) {
			_status.Health.Apply(item.OnConsume.Health);
			_status.Thirst.Apply(item.OnConsume.Thirst);
			_status.Hunger.Apply(item.OnConsume.Hunger);
		}
	}
}
