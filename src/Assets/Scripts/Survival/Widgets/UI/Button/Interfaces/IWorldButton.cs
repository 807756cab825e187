/*
 * Declares a single click handler for world-space buttons.
 */
namespace Survival.Widgets.UI.Button.Interfaces
{
    public interface IWorldButton
    {
        void OnClick();
    }
}
