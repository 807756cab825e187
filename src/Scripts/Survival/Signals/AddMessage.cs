/*
 * Zenject signal whose listeners receive two string values in order.
 */
using Zenject;

namespace Survival.Signals
{
	public class AddMessage : Signal<string, string, AddMessage> {}
}
