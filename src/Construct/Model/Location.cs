/*
 * A serializable integer grid triple; the Section and Coordinates code treats Z as the height
 * level.
 */
using System;

namespace Construct.Model {
  [Serializable]
  public class Location {
    public int X;
    public int Y;
    public int Z;

    public Location() { }

    public Location(int x, int y, int z) {
      X = x;
      Y = y;
      Z = z;
    }

    public override string ToString() {
      return $"x: {X} y: {Y} z: {Z}";
    }
  }
}
