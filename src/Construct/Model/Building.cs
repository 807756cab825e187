/*
 * Keeps placed sections in buckets by grid Z, so occupancy checks scan one level, and answers
 * whether a grid cell plus orientation is free. A slot is matched by X, Y, Z and exact
 * Orientation, so different orientations can share a cell. Listeners hear only about sections
 * added with notify set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Survival.Models;
using UnityEngine;

namespace Construct.Model {
  public class Renamed {
    public string NewUid;

    public string OldUid;
  }

  public class Building {
    private readonly Coordinates _coordinates;
    private readonly Dictionary<int, List<Section>> _sections = new Dictionary<int, List<Section>>();
    private readonly List<Action<Section>> _listeners = new List<Action<Section>>();
    private Transform _zero;
    private int _lastUid = 10000;

    public Building(Coordinates coordinates, BuildZero zero) {
      _coordinates = coordinates;
      _zero = zero.transform;
    }

    /// <summary>
    /// Appends without checking for an existing section in the same slot; callers test IsEmpty
    /// first.
    /// </summary>
    public void Add(Section section) {
      _lastUid++;
      if (_sections.ContainsKey(section.Z))
        _sections[section.Z].Add(section);
      else
        _sections.Add(section.Z, new List<Section> { section });
    }

    /// <summary>
    /// A one-argument call binds to the overload above, so listeners run only when notify is passed
    /// as true.
    /// </summary>
    public Section Add(Section section, bool notify = false) {
      Add(section);
      if (notify) Fire(section);
      return section;
    }

    public void Listen(Action<Section> onAdd) {
      if (!_listeners.Contains(onAdd)) _listeners.Add(onAdd);
    }

    public void Unlisten(Action<Section> onAdd) {
      if (_listeners.Contains(onAdd)) _listeners.Remove(onAdd);
    }

    /// <summary>
    /// Listeners must not call Listen or Unlisten while invoked, since changing the list inside
    /// this foreach throws.
    /// </summary>
    private void Fire(Section section) {
      foreach (var listener in _listeners) listener.Invoke(section);
    }

    /// <summary>
    /// False when the slot is taken or grid Z is below zero; with CellHeight 2, a y of -2 gives Z =
    /// -2.
    /// </summary>
    public bool IsEmpty(Vector3 position, Air orientation) {
      var grid = _coordinates.ToGrid(position);
      var occupied = false;
      if (_sections.ContainsKey(grid.Z))
        occupied = _sections[grid.Z].Any(s => s.X == grid.X
                                           && s.Y == grid.Y
                                           && s.Z == grid.Z
                                           && s.Orientation == orientation);
      return grid.Z >= 0 && !occupied;
    }

    public void DebugConstructions() {
      foreach (var value in _sections)
      foreach (var section in value.Value)
        Debug.Log($"x: {section.X} y: {section.Y} z: {section.Z} element: {section.Element}");
    }

    /// <summary>
    /// True when the slot is free; when false, section holds the occupant.
    /// </summary>
    public bool IsEmpty(SectionChild child, out Section section) {
      var empty = false;
      section = null;
      if (_sections.ContainsKey(child.Z))
        section = _sections[child.Z].Find(
          s => s.X == child.X && s.Y == child.Y && s.Z == child.Z && s.Orientation == child.Orientation);
      if (section == null) empty = true;
      return empty;
    }

    /// <summary>
    /// Matches by exact equality, not by shared flag bits.
    /// </summary>
    public Section[] GetSectionsByAir(Air air) {
      var list = new List<Section>();
      foreach (var value in _sections) {
        foreach (var section in value.Value) {
          if (section.Orientation == air) {
            list.Add(section);
          }
        }
      }

      return list.ToArray();
    }

    public void Remove(Section section) {
      if (_sections.ContainsKey(section.Z))
        _sections[section.Z].Remove(section);
    }
  }
}
