/*
 * Serializable player save record; PlayerManager stores it under the "Player.Data" key, and
 * TutorialManager reads IsDoneTutorial from it.
 */
using System;
using System.Collections.Generic;
using Containers.Models;
using Survival.Controllers;
using Survival.Models;
using Things.Models;
using UnityEngine;

namespace Save.Models
{
    [Serializable]
    public class PlayerJson
    {
        public Vector3 Position;
        public int Points;
        public int Level;
#pragma warning disable 0649   // Never assigned to, and will always have its default value null

        public float CurrentExpirience;
        public int Dublon;
        public bool IsDoneTutorial;
        public bool IsDie;
        /// <summary>
        /// Together with IsDie, a value of RespawnType.NewGame makes PlayerManager.IsNewPlayer
        /// true.
        /// </summary>
        public RespawnType RespawnType;
        public string Death;
        public int Hunger;
        public int Health;
        public int Thirst;
        public List<StorageJson> Containers;
        public string[] UidEntries;
        public LongEntry[] Entries;
        public List<Ingredient> SavedItems;
        public float TotalPlayerTime;
        public float CurrentWorldTime;
        /// <summary>
        /// Starts as an empty list in a record created with new, unlike the other collections.
        /// </summary>
        public List<string> Recipes = new List<string>();
#pragma warning restore 0649   // Never assigned to, and will always have its default value null
    }
}
