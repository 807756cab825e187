/*
 * Zenject signal whose listeners receive one string value each time.
 */
using Zenject;

namespace Survival.Signals
{
	public class AddSpecialItem : Signal<string, AddSpecialItem> {}
}
