/*
 * Lists map locations. Raft is 0, so default(MapLocation) is Raft.
 */
namespace Survival.Map
{
    public enum MapLocation
    {
        Raft,
        House,
        Temple,
        Boat,
        Islands,
    }
}
