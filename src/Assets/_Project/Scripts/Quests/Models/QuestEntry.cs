// A started quest: its state and the statistic values its conditions count from.
using System;
using System.Collections.Generic;
using System.Linq;
using Quests.Enums;

namespace Quests
{
    public class QuestEntry
    {
        public readonly string Uid;
        public readonly long Time;
        public QuestState State;
        public readonly List<ConditionEntry> Conditions;

        /// <summary>
        /// Starts a quest in the Awake state and stamps it with the current time in Unix seconds.
        /// It makes one ConditionEntry per condition, with the same key and in the same order.
        /// </summary>
        public QuestEntry(Quest quest)
            : this(quest.Uid, DateTimeOffset.UtcNow.ToUnixTimeSeconds(), QuestState.Awake,
                quest.Conditions.Select(c => new ConditionEntry(c.Key)).ToList())
        {
        }

        /// <summary>
        /// Keeps the given list itself rather than a copy, so changes made through Conditions
        /// affect that list.
        /// </summary>
        public QuestEntry(string uid, long time, QuestState state, List<ConditionEntry> conditions)
        {
            Uid = uid;
            Time = time;
            State = state;
            Conditions = conditions;
        }
    }

    public class ConditionEntry
    {
        public readonly string Key;
        /// <summary>
        /// Starts at 0 when the entry is made from a Quest.
        /// </summary>
        public double Value;
        public bool IsAnalized;

        public ConditionEntry(string key)
        {
            Key = key;
        }
    }

    public struct QuestProgress
    {
        public readonly string Uid;
        public readonly StepProgress[] Steps;

        public QuestProgress(string uid, StepProgress[] steps)
        {
            Uid = uid;
            Steps = steps;
        }
    }

    /// <summary>
    /// Holds one step's key, its current and target counts, and whether it is done.
    /// </summary>
    public struct StepProgress
    {
        public readonly string Key;
        public readonly int Current;
        public readonly int Target;
        public readonly bool Done;

        public StepProgress(string key, int current, int target, bool done)
        {
            Key = key;
            Current = current;
            Target = target;
            Done = done;
        }
    }
}
