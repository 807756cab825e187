/*
 * Lists recipe categories. None comes last with value 4, so default(RecipeClass) is Resources, not
 * None.
 */
namespace Things.Enums
{
    public enum RecipeClass
    {
        Resources,
        Tools,
        Structures,
        Consumables,
        None
    }
}
