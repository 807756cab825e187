/*
 * Plain data for one world-space HUD marker: its position, icon, draw-distance rule, and what a
 * click does.
 */
using System;
using UnityEngine;

namespace Markers.Models
{
    public class Marker
    {
        public string Uid;
        public string SupportUid;
        public string Icon;
        public Vector3 Position;
        public float DrawDistance;
        /// <summary>
        /// False draws the marker only at or beyond DrawDistance; true draws it only within
        /// DrawDistance.
        /// </summary>
        public readonly bool Less;
        public bool IsAlwaysVisible;
        public readonly Action OnClick;

        public Marker(string uid, string icon, Vector3 position, float drawDistance, bool less = false,
            bool isAlwaysVisible = false, Action onClick = null)
        {
            Uid = uid;
            Icon = icon;
            Position = position;
            DrawDistance = drawDistance;
            Less = less;
            OnClick = onClick;
            IsAlwaysVisible = isAlwaysVisible;
        }
    }
}
