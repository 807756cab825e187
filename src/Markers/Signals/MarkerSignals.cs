/*
 * Signals carrying a Marker, wired to create or remove its panel.
 */
using Markers.Models;
using Zenject;

namespace Markers.Signals
{
    public class ListenMarker : Signal<Marker, ListenMarker>
    {
    }

    public class UnlistenMarker : Signal<Marker, UnlistenMarker>
    {
    }
}
