/*
 * Forwards AddItem signals to analytics, the stack container and the add-item message.
 */
using Things.Models;
using Zenject;

using Containers.Controllers;
using Survival.Signals;

using Acme.Analytics;

namespace Survival.Controllers
{
	public class InventoryObserver : IInitializable
	{
		private readonly AnalyticsManager _analytics;
		private readonly StackContainer _container;
		private readonly AddItemMessage _addMessage;
		private readonly AddItem _addItem;

		public InventoryObserver( AnalyticsManager analytics, StackContainer container, AddItemMessage    addMessage
		, AddItem                   addItem )
		{
			_analytics = analytics;
			_container = container;
			_addMessage = addMessage;
			_addItem = addItem;
		}

		public void Initialize()
		{
			// Subscribes here rather than in the constructor, so it is active only after Zenject
			// runs initializables.
			_addItem.Listen( OnAddItem );
		}

		private void OnAddItem( string uid, int count )
		{
			// The event uses the item uid as the key and the count as a string value.
			_analytics.Event( "game.item.collect", new System.Collections.Generic.Dictionary<string, object>
			{
				{ uid, count.ToString() }
			} );

			_container.Put( new ThingType( uid ), count );
			_addMessage.Fire( new ThingType( uid ), count );
		}


	}
}
