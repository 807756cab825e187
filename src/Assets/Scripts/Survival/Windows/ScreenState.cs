/*
 * Lists screen states, where several names share the value 0.
 */
namespace Survival.Windows
{
    public enum ScreenState
    {
        None,
        Backpack,
        Crafting,
        Pause,
        Swimming,
        Station,
        /// <summary>
        /// Gameplay, Main, Menu, Hud and HUD all equal None (0), so they compare equal to one
        /// another, and ToString of 0 may print any of these names.
        /// </summary>
        Gameplay = None, Main = None, Menu = None, Hud = None, HUD = None
    }
}
