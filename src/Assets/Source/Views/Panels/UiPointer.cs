/*
 * Screen helpers: the screen centre as a UI point, a world point projected through the main
 * camera, and clamping of x and y with z kept.
 */
using UnityEngine;

namespace Survival.Views.Panels
{
    public class UiPointer
    {
        public Vector3 UiPosition => new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return Camera.main.WorldToScreenPoint(position);
        }

        public static Vector3 ClampVector(Vector3 value, Vector3 min, Vector3 max)
        {
            return new Vector3(Mathf.Clamp(value.x, min.x, max.x), Mathf.Clamp(value.y, min.y, max.y), value.z);
        }
    }
}
