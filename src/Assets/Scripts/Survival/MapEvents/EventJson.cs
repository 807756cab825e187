/*
 * A serializable struct with five public fields: a string, a bool, a long, a string array and an
 * int.
 */
using System;

namespace Survival.MapEvents
{
    [Serializable]
    public struct EventJson
    {
        public string U;
        public bool S;
        public long T;
        public string[] R;
        public int D;
    }
}
