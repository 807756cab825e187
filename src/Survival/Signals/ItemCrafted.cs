/*
 * Zenject signal that is fired without any payload for its listeners.
 */
using Zenject;
using Containers.Models;

namespace Survival.Signals
{
	public class ItemCrafted : Signal<ItemCrafted> {}
}
