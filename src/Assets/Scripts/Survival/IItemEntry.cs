/*
 * Declares a read-only pairing of an item uid with a count.
 */
namespace Survival
{
    public interface IItemEntry
    {
        string Uid { get; }
        int Count { get; }
    }
}
