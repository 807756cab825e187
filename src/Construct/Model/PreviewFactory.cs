/*
 * Keeps one preview copy of each construction's prefab, keyed by Uid; later calls return that same
 * object instead of spawning another.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Construct.Model
{
    public class PreviewFactory
    {
        private readonly Dictionary<string, GameObject> _meshes = new Dictionary<string, GameObject>();

        public GameObject Get(Construction construction)
        {
            if (_meshes.ContainsKey(construction.Uid))
            {
                return _meshes[construction.Uid];
            }

            var source = UnityEngine.Object.Instantiate(construction.Prefab);
            source.transform.localPosition = Vector3.zero;
            var colliders = source.GetComponentsInChildren<Collider>();
            foreach (var collider in colliders)
            {
                // Disabled so the preview neither collides nor is hit by raycasts.
                collider.enabled = false;
            }

            _meshes[construction.Uid] = source;
            return _meshes[construction.Uid];
        }
    }
}
