/*
 * Zenject signal whose listeners receive a PickableComponent instance.
 */
using Survival.Components;
using Zenject;

namespace Survival.Signals
{
    public class CanPickup : Signal<PickableComponent, CanPickup> {}
}
