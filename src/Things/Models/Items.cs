// The item and recipe database asset.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Things.Models
{
	public class Items : ScriptableObject
	{
		[SerializeField] private Item[] _items = new Item[0];
		[SerializeField] private Recipe[] _recipes = new Recipe[0];

		public IEnumerable<Recipe> Recipes
		{
			get { return _recipes; }
		}

		public Item Get(ThingType thing)
		{
			return Get(thing.Uid);
		}

		public Item Get(string uid)
		{
			// Linear search for the first item with an equal uid. It returns null when nothing
			// matches.
			return _items.FirstOrDefault(x => x.Uid.Is(uid));
		}

		public Recipe GetRecipe(string uid)
		{
			// Matches a recipe by its own uid, or by the build element of its result item. The
			// first match wins.
			return _recipes.FirstOrDefault(x => x.Uid == uid || Get(x.Result.Thing)?.OnBuild.Element == uid);
		}
	}
}
