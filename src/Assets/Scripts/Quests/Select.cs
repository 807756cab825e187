/*
 * A serializable pair of strings naming a path and a component uid.
 */
using System;

namespace Quests
{
    [Serializable]
    public struct Select
    {
        public string Path;
        public string ComponentUid;
    }
}
