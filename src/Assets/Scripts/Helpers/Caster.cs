/*
 * Returns component T from whatever the main camera's screen centre points at, within the given
 * distance and layer mask. It returns null when nothing is hit or the hit collider has no T.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Survival.Helpers
{
    public class Caster
    {
        private readonly Camera _camera;

        private Vector3 _screenCenter = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);

        /// <summary>
        /// Camera.main is read only once, so a camera swapped in later is not seen.
        /// </summary>
        public Caster() => _camera = Camera.main;

        public T SphereCast<T>(float distance, LayerMask mask) where T : Object
        {
            var ray = _camera.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f));
            RaycastHit hit;

            // A sphere of radius 0.5 is tried first over half the distance. If it misses, a thin
            // ray covers the full distance.
            if (Physics.SphereCast(ray, 0.5f, out hit, distance * 0.5f, mask.value) ||
                Physics.Raycast(ray, out hit, distance, mask.value)) return hit.collider.GetComponent<T>();

            return null;
        }

        public T Cast<T>(float distance, LayerMask mask) where T : Object
        {
            var ray = _camera.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f));
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, distance, mask.value))
                return hit.collider.GetComponent<T>();

            return null;
        }
    }
}
