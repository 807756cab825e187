// A named number a station keeps and the save stores (timestamp, progress, recipe, dublons...).
using System;

namespace Survival.Models
{
	[Serializable]
	public class LongEntry
	{
		public string Key;
		public long Value;
	}
}
