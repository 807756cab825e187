/*
 * Lists four directions. The enum has no access modifier, so it is internal to its assembly.
 */
namespace DefaultNamespace
{
    enum Orientation
    {
        Left,
        Right,
        Up,
        Down,
    }
}
