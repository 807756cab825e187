/*
 * Panel interface that marks the HUD panel for binding.
 */
using Acme.Gui.Interfaces;

namespace Survival
{
    public interface IHud : IPanel
    {
    }
}
