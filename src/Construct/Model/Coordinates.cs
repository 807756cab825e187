/*
 * Converts between world positions and grid cells. ToLocal and ToGrid both return world x as X,
 * world z as Y and world y as Z; ToGrid counts half cells shifted by Width and Length, ToLocal
 * whole cells without a shift. The snapping helpers keep world axes.
 */
using System;
using UnityEngine;

namespace Construct.Model {
  public class Coordinates {
    private readonly Settings _settings;
    private readonly int _size;

    public Coordinates(Settings settings) {
      _settings = settings;
      _size = _settings.Width * 2 + _settings.Length * 2 + 1;
    }

    public Location ToLocal(Vector3 position) {
      return new Location((int) Mathf.Round(position.x / _settings.CellWidth),
        (int) Mathf.Floor(position.z / _settings.CellLength),
        (int) Mathf.Round(position.y / _settings.CellHeight));
    }

    public Vector3 ToPosition(Vector3 location) {
      return new Vector3(
        Mathf.Round(location.x / (_settings.CellWidth * 0.5f)) * (_settings.CellWidth * 0.5f),
        Mathf.Floor(location.y / (_settings.CellHeight * 0.5f)) * (_settings.CellHeight * 0.5f),
        Mathf.Round(location.z / (_settings.CellLength * 0.5f)) * (_settings.CellLength * 0.5f));
    }

    /// <summary>
    /// With default settings, (1.5, 2, -3) gives x = 3 + 15 = 18, z = floor(-6) + 15 = 9 and y =
    /// round(2) = 2, so Location(18, 9, 2).
    /// </summary>
    public Location ToGrid(Vector3 position) {
      var y = Mathf.Round(position.y / (_settings.CellHeight * 0.5f));
      var x = Mathf.Round(position.x / (_settings.CellWidth * 0.5f)) + _settings.Width;
      var z = Mathf.Floor(position.z / (_settings.CellLength * 0.5f)) + _settings.Length;

      return new Location((int) x, (int) z, (int) y);
    }

    public Vector3 Floor(Vector3 position) {
      position.x = Mathf.Round(position.x / _settings.CellWidth) * _settings.CellWidth;
      position.y = Mathf.Floor(position.y / _settings.CellHeight) * _settings.CellHeight;
      position.z = Mathf.Round(position.z / _settings.CellLength) * _settings.CellLength;
      return position;
    }

    /// <summary>
    /// One level above Floor's snapped height.
    /// </summary>
    public Vector3 Ceil(Vector3 position) {
      return Floor(position) + new Vector3(0, _settings.CellHeight, 0);
    }

    /// <summary>
    /// Non-wall cells are unrotated; a wall with even X and odd Y keeps identity, the other parity
    /// turns 90 degrees about Y.
    /// </summary>
    public Quaternion Orientation(Location position) {
      if (IsWall(position) == false) return Quaternion.identity;
      return position.X % 2 == 0 && position.Y % 2 == 1
        ? Quaternion.identity
        : Quaternion.Euler(0, 90, 0);
    }

    /// <summary>
    /// Abs keeps negative odd coordinates, whose C# remainder is -1, counted as odd.
    /// </summary>
    public bool IsPlatform(Location position) {
      return Mathf.Abs(position.X % 2) == 1 && Mathf.Abs(position.Y % 2) == 1;
    }

    public bool IsWall(Location position) {
      return position.X % 2 == 0 && position.Y % 2 == 1
             || position.X % 2 == 1 && position.Y % 2 == 0;
    }

    [Serializable]
    public class Settings {
      public int Width = 15;
      public int Length = 15;
      public int Height = 3;
      public float CellWidth = 1f;
      public float CellLength = 1f;
      public float CellHeight = 2f;
    }
  }
}
