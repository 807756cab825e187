/*
 * Serializable pairing of a name and mesh object with Draw and Use strings.
 */
using System;
using UnityEngine;

namespace Survival.Models
{
    [Serializable]
    public class ToolsSettings
    {
        public string Name;
        public GameObject ObjectMesh;
        public string Draw;
        public string Use;
    }
}
