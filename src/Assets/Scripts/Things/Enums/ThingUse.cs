/*
 * Lists tool uses. None is 0 and is the default value.
 */
namespace Things.Enums
{
    public enum ThingUse
    {
        None,
        Hammer,
        MetalHammer,
        Spear,
        Axe,
        Pickaxe,
        FishingRod,
        Hook,
        MetalHook
    }
}
