/*
 * Defines the save wrapper that holds placed sections and one serialized entry of the
 * buildable-piece database.
 */
using System;
using System.Collections.Generic;
using Acme.Helpers;
using Containers.Controllers;
using Things.Models;
using UnityEngine;

namespace Construct.Model
{
    [Serializable]
    public class BuilderJson
    {
        public List<Section> Sections = new List<Section>();
    }

    [Serializable]
    public class Construction
    {
        private enum ConstructionKind
        {
            Structure,
            Furniture
        };

        public string Uid;

        [EnumFlagsList]
        public Air Placement;

        /// <summary>
        /// Selects the child slots the piece offers when Builder removes it; SupprotType selects
        /// the support slots HasSupport checks.
        /// </summary>
        public SectionType SectionType;
        public SectionType SupprotType;

        [SerializeField]
        private ConstructionKind Kind;

        [Obsolete]
        public bool Unsteady = true;

        public string Station = string.Empty;
        public int Allowed;
        [Header("View")]
        public GameObject Prefab;

        public bool IsStructure => Kind == ConstructionKind.Structure;
        public bool IsFurniture => Kind == ConstructionKind.Furniture;

        /// <summary>
        /// Orientation comes from Placement and Uid from the parameterless constructor; Element and
        /// Position stay at their defaults.
        /// </summary>
        public Section GetSection(Location location, int angle = 0)
        {
            return new Section {X = location.X, Y = location.Y, Z = location.Z, Orientation = Placement, Angle = angle};
        }
    }
}
