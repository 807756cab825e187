/*
 * Panel interface that marks the backpack panel for binding.
 */
using Acme.Gui.Interfaces;

namespace Survival
{
    public interface IBackpack : IPanel
    {
    }
}
