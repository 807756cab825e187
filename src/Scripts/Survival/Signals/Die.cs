/*
 * Zenject signal whose listeners receive one string value when fired.
 */
using Zenject;

namespace Survival.Signals
{
	public class Die : Signal<string, Die> {}
}
