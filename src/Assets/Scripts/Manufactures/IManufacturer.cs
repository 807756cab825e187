/*
 * Describes a recipe-driven production unit with input and output cell arrays and a progress
 * entry. It exposes an estimate, a percentage and a duration. Execute takes an int delta and
 * returns an int, and Reset and RecipeIsActual are declared alongside it.
 */
using Containers.Models;
using Survival.Models;

namespace Manufactures
{
    public interface IManufacture
    {
        StationRecipe Recipe { get; set; }
        Cell[] Input { get; set; }
        Cell[] Output { get; set; }
        LongEntry Progress { get; set; }
        long Estimaged { get; }
        float Percentage { get; }
        int Duration { get; }

        int Execute(int delta);
        void Reset();
        bool RecipeIsActual();
    }
}
