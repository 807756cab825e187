// A saved storage: its uid and its cells (item uid, quantity), in the save's short keys.
using System;
using System.Collections.Generic;

namespace Save.Models
{
	[Serializable]
	public class StorageJson
	{
		public string U;
		public List<CellData> C = new List<CellData>();
	}

	[Serializable]
	public class CellData
	{
		public string U;
		public int Q;
	}
}
