/*
 * Gives the player a resource's items when it is taken with the matching tool use. Each item with
 * a positive count fires AddItem, and once Taken reaches the resource's Amount, the object is
 * destroyed; for example, with Amount 3 the third take destroys it.
 */
using Survival.Signals;
using Things.Enums;
using UnityEngine;

namespace Survival.Ux
{
	public class ResourcesManager
	{
		private readonly ResourcesDataBase _db;
		private readonly AddItem _addItem;

		public ResourcesManager(ResourcesDataBase db, AddItem addItem)
		{
			_db = db;
			_addItem = addItem;
		}

		public void Take(ResourcesId resource, ThingUse use)
		{
			var data = resource != null ? _db.Get(resource.Uid) : null;
			if (data == null || data.Tool != use)
			{
				return;
			}

			foreach (var item in data.Items)
			{
				var count = item.Count;
				if (count > 0)
				{
					_addItem.Fire(item.Uid, count);
				}
			}

			if (++resource.Taken >= data.Amount)
			{
				Object.Destroy(resource.gameObject);
			}
		}
	}
}
