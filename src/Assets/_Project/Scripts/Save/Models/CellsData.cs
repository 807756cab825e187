// A flat list of saved cells, e.g. every item the dead player had.
using System.Collections.Generic;
using System.Linq;
using Things.Models;

namespace Save.Models
{
	public class CellsData
	{
		public List<CellData> Cells = new List<CellData>();

		public CellsData()
		{
		}

		public CellsData(IEnumerable<Ingredient> ingredients)
		{
			Cells = ingredients.Select(x => new CellData { U = x.Thing.Uid, Q = x.Amount }).ToList();
		}

		public void AddRange(IEnumerable<CellData> cells)
		{
			Cells.AddRange(cells);
		}
	}
}
