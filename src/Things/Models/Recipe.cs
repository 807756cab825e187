// A hand-crafting recipe: ingredients and tools in, one result out.
using System;
using Things.Enums;

namespace Things.Models
{
	[Serializable]
	public class Recipe
	{
		public string Uid;
		public string Icon;
		public RecipeClass Kind;
		public int Level;
		public int Order;
		public bool IsVisible;
		public Ingredient[] Ingredients = new Ingredient[0];
		public ThingType[] Tools = new ThingType[0];
		public Ingredient Result;
	}
}
