/*
 * Zenject signal whose listeners receive a single int value when fired.
 */
using Zenject;

namespace Survival.Signals
{
	public class ResourceCollected : Signal<int, ResourceCollected> {}
}
