// Hand crafting: checks a recipe against the player's inventory and carries it out.
using System.Linq;
using Containers.Controllers;
using Things.Models;

namespace Things
{
	public class CraftingQueue
	{
		private readonly StackContainer _inventory;

		public CraftingQueue(StackContainer inventory)
		{
			_inventory = inventory;
		}

		public bool Check(Recipe recipe, int count)
		{
			// Needs each ingredient amount times count, for example 2 planks times 3 = 6, at least
			// one of each tool, and room for the full result.
			return recipe.Ingredients.All(x => _inventory.Count(x.Thing) >= x.Amount * count)
				&& recipe.Tools.All(x => _inventory.Count(x) > 0)
				&& _inventory.IsEnoughSpace(recipe.Result.Thing, recipe.Result.Amount * count);
		}

		/// <summary>
		/// Apply does not check anything itself, so Check should pass first.
		/// </summary>
		public void Apply(Recipe recipe, int count)
		{
			foreach (var ingredient in recipe.Ingredients)
			{
				_inventory.Remove(ingredient.Thing, ingredient.Amount * count);
			}
			_inventory.Put(recipe.Result.Thing, recipe.Result.Amount * count);
		}
	}
}
