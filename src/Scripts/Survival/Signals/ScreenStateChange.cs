/*
 * Zenject signal whose listeners receive a ScreenState value from Survival.Windows.
 */
using Survival.Windows;
using Zenject;

namespace Survival.Signals
{
	public class ScreenStateChange : Signal<ScreenState, ScreenStateChange> {}
}
