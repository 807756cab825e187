/*
 * Zenject signal whose listeners receive a ThingType and an int.
 */
using Zenject;
using Things.Models;

namespace Survival.Signals
{
	public class AddItemMessage : Zenject.Signal<ThingType, int, AddItemMessage> {}
}
