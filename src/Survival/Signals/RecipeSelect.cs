/*
 * Zenject signal whose listeners receive the selected Recipe instance.
 */
using Zenject;
using Things.Models;

namespace Survival.Signals
{
    public class RecipeSelect : Signal<Recipe, RecipeSelect> {}
}
