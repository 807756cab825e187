// World time settings: how long a day and a night last, in seconds of game time.
using UnityEngine;

namespace Other.ScriptableObject
{
    [CreateAssetMenu(menuName = "Settings/World Time", fileName = "WorldTime")]
    public class WorldTime : UnityEngine.ScriptableObject
    {
        /// <summary>
        /// Defaults are a 600-second day and a 300-second night, a 900-second cycle.
        /// </summary>
        [SerializeField] private float _dayLength = 600f;
        [SerializeField] private float _nightLength = 300f;

        public float DayLength => _dayLength;
        public float NightLength => _nightLength;
    }
}
