/*
 * A bit-flag set for the ground and the eight neighbouring cells around a center cell. Each member
 * takes its own bit, from bit 0 (Ground) to bit 9 (BottomRight), so members combine with bitwise
 * OR. For example, Top | Bottom = 4 | 256 = 260.
 */
using System;

namespace Construct
{
    /// <summary>
    /// Because of Flags, ToString on a combined value lists each set name, such as "Top, Bottom"
    /// for 260.
    /// </summary>
    [Flags]
    public enum Air
    {
        Ground    = 1 << 0,
        TopLeft   = 1 << 1,
        Top       = 1 << 2,
        TopRight  = 1 << 3,
        Left      = 1 << 4,
        Center    = 1 << 5,
        Right     = 1 << 6,
        BottomLeft = 1 << 7,
        Bottom    = 1 << 8,
        BottomRight = 1 << 9
    }
}
