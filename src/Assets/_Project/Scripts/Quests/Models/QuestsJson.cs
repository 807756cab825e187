// Saved quest progress ("Quests.Progress"), with the short keys of the save format.
using System;
using System.Collections.Generic;
using System.Linq;
using Quests.Enums;

namespace Quests
{
    /// <summary>
    /// Serializable, so the save serializer writes the public short-key fields.
    /// </summary>
    [Serializable]
    public class QuestsJson
    {
        public JsonQuestEntry[] Quests;

        public QuestsJson()
        {
        }

        /// <summary>
        /// Each quest becomes U uid, T time and S state. Each condition becomes K key, V value and
        /// A the IsAnalized flag. A null list throws in Select.
        /// </summary>
        public QuestsJson(List<QuestEntry> quests)
        {
            Quests = quests.Select(q => new JsonQuestEntry
            {
                U = q.Uid, T = q.Time, S = q.State,
                I = q.Conditions.Select(c => new JsonConditionEntry {K = c.Key, V = c.Value, A = c.IsAnalized}).ToArray()
            }).ToArray();
        }
    }

    [Serializable]
    public class JsonQuestEntry
    {
        public string U;
        public long T;
        public QuestState S;
        /// <summary>
        /// An empty array by default, so a new entry without conditions doesn't hold null.
        /// </summary>
        public JsonConditionEntry[] I = new JsonConditionEntry[0];
    }

    [Serializable]
    public class JsonConditionEntry
    {
        public string K;
        public double V;
        public bool A;
    }
}
