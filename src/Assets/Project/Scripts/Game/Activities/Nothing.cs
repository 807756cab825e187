/*
 * Fallback activity that is always actual, has the lowest priority of the shown activities, and
 * only logs when acted on.
 */
using Survival.Windows;

namespace Survival.Activities
{
	public class Nothing : IActivity
	{
		public Nothing()
		{
		}

		public string Icon => "icon-empty";
		public int Priority => -999999;
		public bool IsActual(ScreenState state) => true;
		public void Act() => D.Log("Does nothing");
	}
}
