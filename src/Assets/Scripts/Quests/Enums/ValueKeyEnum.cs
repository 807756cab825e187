/*
 * Lists value keys. Total is 0, so default(ValueKeyEnum) is Total.
 */
namespace Quests.Enums
{
    public enum ValueKeyEnum
    {
        Total,
        Average,
        Count,
        Last,
    }
}
