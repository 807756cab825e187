/*
 * Zenject signal whose listeners receive a UIStationComponent instance.
 */
using Survival.Components;
using Zenject;

namespace Survival.Signals
{
    public class OpenStation : Signal<UIStationComponent, OpenStation> {}
}
