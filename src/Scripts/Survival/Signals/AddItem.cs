/*
 * Zenject signal whose listeners receive a string and an int.
 */
using Zenject;

namespace Survival.Signals
{
	public class AddItem : Signal<string, int, AddItem> {}
}
