/*
 * Follows the swimming signal and is actual only while the player swims, with priority 990; acting
 * on it only logs a message.
 */
using Survival.Signals;
using Survival.Windows;

namespace Survival.Activities
{
	public class Swimming : IActivity
	{
		private readonly Signals.Swimming _onSwimming;
		
		private bool _isSwim;

		public Swimming(Signals.Swimming onSwimming)
		{
			_onSwimming = onSwimming;
			_onSwimming.Listen(OnSwimming);
		}

		private void OnSwimming(bool isSwim)
		{
			_isSwim = isSwim;
		}

		public string Icon => "icon-empty";
		public int Priority => 990;
		public bool IsActual(ScreenState state) => _isSwim;
		public void Act() => D.Log("Does nothing");
	}
}
