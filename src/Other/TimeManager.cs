/*
 * Times how long a window stays open and reports the smallest bucket in Time strictly above that
 * many seconds, or "NaN" from 1200 seconds up.
 */
using System;
using UnityEngine;

namespace Other
{
    public class TimeManager
    {
        private static readonly int[] Time = {5, 10, 15, 30, 60, 120, 600, 1200};
        private static DateTime _openTime;

        public static void OpenWindow()
        {
            _openTime = DateTime.Now;
        }

        public static string CloseWindow()
        {
            return RoundTime((DateTime.Now - _openTime).TotalSeconds);
        }


        public static string RoundTime(double second)
        {
            var value = "NaN";
            foreach (var t in Time)
            {
                // The comparison is strict: 12.4 seconds gives "15", and exactly 5 gives "10".
                if (t > second)
                {
                    value = t.ToString();
                    break;
                }
            }

            return value;
        }
    }
}
