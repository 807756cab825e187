/*
 * Zenject signal whose listeners receive one Item from the Things models.
 */
using Zenject;
using Things.Models;

namespace Survival.Signals
{
	public class Consume : Signal<Item, Consume> {}
}
