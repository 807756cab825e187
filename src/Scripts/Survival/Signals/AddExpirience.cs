/*
 * Zenject signal whose listeners receive a single int value.
 */
using Zenject;

namespace Survival.Signals
{
	public class AddExpirience : Signal<int, AddExpirience> {}
}
