/*
 * Zenject signal whose listeners receive a single bool value.
 */
using Zenject;

namespace Survival.Signals
{
	public class HideBeltBar : Signal<bool, HideBeltBar> {}
}
