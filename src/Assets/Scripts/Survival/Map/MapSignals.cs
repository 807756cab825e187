/*
 * Holds the map's ZoomIn signal, a Zenject signal that carries no data.
 */
using Zenject;

namespace Survival.Map
{
    public static class MapSignals
    {
        public class ZoomIn : Signal<ZoomIn> {}
    }
}
