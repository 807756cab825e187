/*
 * Offers consuming the selected cell's thing on any screen but Pause, when the consumator accepts
 * that thing; acting hands the whole selected cell to the consumator.
 */
using Containers.Controllers;
using Survival.Windows;

namespace Survival.Activities
{
	public class Consume : IActivity
	{
		private readonly StackContainer _container;
		private readonly Consumator _consumator;

		public Consume(StackContainer container, Consumator consumator)
		{
			_container = container;
			_consumator = consumator;
		}

		public string Icon => "function_icon_07";
		public int Priority => 0;

		public bool IsActual(ScreenState state)
		{
			// Unlike the tool activities, this one stays available outside gameplay, on every
			// state except Pause.
			return state != ScreenState.Pause && _container.Selected() != null && _consumator.Consumable(_container.Selected().Thing);
		}

		public void Act()
		{
			_consumator.Consume(_container.Selected());
		}
	}
}
