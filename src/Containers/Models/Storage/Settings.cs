// A station's storage as the stations asset defines it.
using System;

namespace Containers.Models.Storage
{
	[Serializable]
	public class Settings
	{
		public string Uid;
		public int Size;
	}
}
