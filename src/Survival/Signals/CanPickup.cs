using Survival.Components;
using Zenject;
using UnityEngine.Rendering;

namespace Survival.Signals
{
    public class CanPickup : Signal<PickableComponent, CanPickup> {}
}
