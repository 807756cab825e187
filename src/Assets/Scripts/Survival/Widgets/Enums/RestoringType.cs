/*
 * Lists two restoring kinds. Hunger is 0 and is the default value.
 */
namespace Survival.Widgets.Enums
{
    public enum RestoringType
    {
        Hunger,
        Thirst
    }
}
