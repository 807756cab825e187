/*
 * Lists the ways to respawn. None is 0 and is the default value.
 */
namespace Survival.Controllers
{
    public enum RespawnType
    {
        None,
        NewGame,
        Video,
        Dublon,
    }
}
