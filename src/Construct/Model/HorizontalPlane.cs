/*
 * Finds where the ray through the screen centre of the camera that was Camera.main at construction
 * meets a horizontal plane at a snapped height.
 */
using UnityEngine;

namespace Construct.Model {
  public class HorizontalPlane {
    private readonly Coordinates _coordinates;
    private readonly Camera _camera;

    public HorizontalPlane(Coordinates coordinates) {
      _coordinates = coordinates;
      _camera = Camera.main;
    }

    public bool Cast(Vector3 position, Quaternion rotation, out Vector3 hit) {
      // Pitch below 180 degrees uses the snapped level; otherwise the plane sits one level up.
      var start = rotation.eulerAngles.x < 180 ? _coordinates.Floor(position) : _coordinates.Ceil(position);
      var forward = start + Vector3.forward;
      var right = start + Vector3.right;

      var ray = _camera.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f));
      // forward cross right points straight up, so the plane is y = start.y.
      var normal = Vector3.Normalize(Vector3.Cross(forward - start, right - start));

      if (Raycast(normal, -Vector3.Dot(normal, start), ray, out var enter)) {
        hit = ray.GetPoint(enter);
        return true;
      }

      hit = default;
      return false;
    }

    /// <summary>
    /// Solves the ray-plane hit distance; false when the ray is parallel or the hit lies behind its
    /// origin.
    /// </summary>
    private bool Raycast(Vector3 normal, float distance, Ray ray, out float enter) {
      var vdn = Vector3.Dot(ray.direction, normal);
      var vpn = -Vector3.Dot(ray.origin, normal) - distance;

      if (Mathf.Approximately(vdn, 0f)) {
        enter = 0f;
        return false;
      }

      enter = vpn / vdn;
      return enter > 0;
    }
  }
}
