/*
 * Panel interface that marks the crafting panel for binding.
 */
using Acme.Gui.Interfaces;

namespace Survival.Interfaces
{
    public interface ICrafting : IPanel
    {
    }
}
