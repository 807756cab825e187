/*
 * Describes a pickable object with a uid, a Special flag, a ThingClass and a ThingType. GetEntries
 * returns its item entries as a lazy IEnumerable.
 */
using System.Collections.Generic;
using Things.Enums;
using Things.Models;

namespace Survival
{
    public interface IPickable
    {
        string Uid { get; }
        bool Special { get; }
        ThingClass Kind { get; }
        ThingType Thing { get; }
        IEnumerable<IItemEntry> GetEntries();
    }
}
