/*
 * Zenject signal that is fired without any payload for its listeners.
 */
using Zenject;

namespace Survival.Signals
{
    public class MovementFinish : Signal<MovementFinish> { }
}
