/*
 * A Unity asset listing player levels, each with an experience value and a number of craft points.
 * Levels returns the stored array itself.
 */
using System;
using UnityEngine;

namespace Survival
{
    [CreateAssetMenu(menuName = "Player Levels", fileName = "PlayerLevels")]
    public class PlayerLevels : ScriptableObject
    {
        [SerializeField] private Level[] _levels;

        public Level[] Levels => _levels;

        [Serializable]
        public class Level
        {
            public float Expirience;
            public int CraftPoints;
        }
    }
}
