/*
 * Zenject signal whose listeners receive a single string value.
 */
using Zenject;

namespace Survival.Signals
{
    public class TestSpawnPickable : Signal<string, TestSpawnPickable> {}
}
