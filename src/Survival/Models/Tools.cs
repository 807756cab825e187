/*
 * Serializable tool data: name, Draw and Use strings, damage, distance, a mesh object and grouped
 * audio clips.
 */
using UnityEngine;
using System;

namespace Survival.Models
{
    [Serializable]
    public class Tools
    {
        public string Name;
        public string Draw;
        public string Use;
        public int Damage;
        public int Distance;
        public GameObject MeshObject;
        public ToolsAudio[] Clips;
    }
}
