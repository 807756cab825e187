// The day/night clock: advances the player's CurrentWorldTime every frame and tells day from night.
using Other.Enums;
using Other.ScriptableObject;
using Survival.Controllers;
using UnityEngine;
using Zenject;

namespace Other
{
    public class WorldTimeManager : ITickable
    {
        private readonly WorldTime _settings;
        private readonly SaveGameManager _save;

        public WorldTimeManager(WorldTime settings, SaveGameManager save)
        {
            _settings = settings;
            _save = save;
        }

        /// <summary>
        /// Day for the first DayLength seconds of the cycle, night for the rest.
        /// </summary>
        public DayState State => _save.GetPlayer().CurrentWorldTime < _settings.DayLength ? DayState.Day : DayState.Night;

        public void Tick()
        {
            var player = _save.GetPlayer();
            // The clock wraps at the full cycle: with 600 and 300, a time of 899.9 plus 0.2 gives
            // 900.1 % 900 = 0.1, which is day again.
            player.CurrentWorldTime = (player.CurrentWorldTime + Time.deltaTime) % (_settings.DayLength + _settings.NightLength);
        }
    }
}
