/*
 * Zenject signal of a string, an Item and a count; Collector stations filter on the string.
 */
using Zenject;
using Things.Models;

namespace Survival.Signals
{
	public class CollectItems : Signal<string, Item, int, CollectItems> {}//StationInstance uid
}
