// A quest of the QuestsDatabase: its conditions, rewards and the interface steps it highlights.
using System;
using System.Collections.Generic;
using Quests.Enums;
using Things.Models;
using UnityEngine;

namespace Quests
{
    /// <summary>
    /// Conditions starts as an empty list, so a quest with no conditions yields a QuestEntry with
    /// no condition entries.
    /// </summary>
    [Serializable]
    public class Quest
    {
        public string Uid;
        public Sprite Icon;
        public int Exp;
        public Ingredient[] Rewards;
        public List<Condition> Conditions = new List<Condition>();
        public List<SelectSteps> InteractableSelect;
    }

    [Serializable]
    public class Condition
    {
        /// <summary>
        /// Key is the value each ConditionEntry of a started quest copies, which links that entry
        /// back to this condition.
        /// </summary>
        public string Key;
        public float Value;
        public ValueKeyEnum ValueKey;
        public bool InInventory;
        public bool IsBaseStep;
    }

    [Serializable]
    public class SelectSteps
    {
        public List<Select> MainSteps;
        public List<Select> SupportSteps;
    }
}
