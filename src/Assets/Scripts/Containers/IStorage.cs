/*
 * Describes a container of Cell slots that has a selected cell, a lookup by ThingType and a clear
 * operation. Actions are registered with Listen and removed with Unlisten, and a separate Fire
 * method is also declared.
 */
using System;
using Containers.Models;
using Things.Models;

namespace Containers
{
    public interface IStorage
    {
        string Uid { get; }
        Cell[] Cells { get; }
        Cell Selected { get; }
        int Length { get; }
        Cell Find(ThingType kind);
        void Clear();
        void Listen(Action callback);
        void Unlisten(Action callback);
        void Fire();
    }
}
