/*
 * Serializable pair of ingredient arrays, one for the belt and one for the backpack.
 */
using Things.Models;

namespace Survival.Models
{
	[System.Serializable]
	public class StartIngridients
	{
		public Things.Models.Ingredient[] Belt;
		public Things.Models.Ingredient[] Backpack;
	}
}
