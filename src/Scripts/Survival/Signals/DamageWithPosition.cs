using Zenject;
using UnityEngine;

namespace Survival.Signals
{
	/// <summary>
	/// Same payload as Damage, plus the world point where it applied.
	/// </summary>
	public class DamageWithPosition : Signal<string, int, Vector3, DamageWithPosition> {}//Status uid, damage, point
}
