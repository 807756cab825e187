using Zenject;

namespace Survival.Signals
{
	/// <summary>
	/// Zenject signal; payload order is the status uid, then the amount.
	/// </summary>
	public class Damage : Signal<string, int, Damage> {}//Status uid, damage
}
