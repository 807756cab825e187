// An item of the item database: what it is, how it stacks, builds and feeds.
using System;
using Things.Enums;

namespace Things.Models
{
	[Serializable]
	public class Item
	{
		/// <summary>
		/// A shared placeholder uid whose text is "null", which is not a null reference.
		/// </summary>
		public static readonly ThingType None = new ThingType("null");

		public ThingType Uid;
		public string Icon;
		public ThingClass Kind;
		public ThingUse Use;
		public bool Stackable;
		/// <summary>
		/// StackSize only counts for a stackable item in StackContainer. A non-stackable item takes
		/// one per cell there.
		/// </summary>
		public int StackSize = 1;
		public int Calorific;
		public bool IsDesctructable;
		public BuildData OnBuild = new BuildData();
		public ConsumeData OnConsume = new ConsumeData();

		public bool Is(ThingType thing)
		{
			// Compares uid text through ThingType.Is, and gives false for null.
			return Uid.Is(thing);
		}

		[Serializable]
		public class BuildData
		{
			public string Element = string.Empty;
		}

		[Serializable]
		public class ConsumeData
		{
			public int Health;
			public int Hunger;
			public int Thirst;
			public bool Remove;
			public string Replacement;
		}
	}
}
