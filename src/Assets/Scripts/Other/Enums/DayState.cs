/*
 * Lists the times of day. None is 0 and is the default value.
 */
namespace Other.Enums
{
    public enum DayState
    {
        None,
        Day,
        Night
    }
}
