// An amount of one item (recipe parts, rewards, saved items); Item is resolved from the database at run time.
using System;

namespace Things.Models
{
	[Serializable]
	public class Ingredient
	{
		public ThingType Thing;
		public int Amount;
		[NonSerialized] public Item Item;
	}
}
