/*
 * Zenject signal whose listeners receive a single string argument when fired.
 */
using Zenject;

namespace Survival.Signals
{
	public class BuildComplete : Signal<string, BuildComplete> {}
}
