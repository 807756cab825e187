/*
 * Lists the kinds of section. None comes first, so default(SectionType) is None.
 */
namespace Construct
{
    public enum SectionType
    {
        None,
        Ground,
        Wall,
        Center,
        InWater
    }
}
