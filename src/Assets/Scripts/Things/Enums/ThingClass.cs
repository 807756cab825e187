/*
 * Lists item categories. Trash is 0, so default(ThingClass) is Trash.
 */
namespace Things.Enums
{
    public enum ThingClass
    {
        Trash,
        Food,
        Consumable,
        Tools,
        Weapon,
        Build,
        Resources,
        Hat,
        Cape,
        Pants,
        Boots
    }
}
