// An item's uid as assets and saves store it (the item twin of ConstructionUid).
using System;
using UnityEngine;

namespace Things.Models
{
	/// <summary>
	/// Compares by uid text, not by reference, in Is, Equals and ==.
	/// </summary>
	[Serializable]
	public class ThingType
	{
		[SerializeField]
		private string _uid;

		public ThingType(string value)
		{
			_uid = value;
		}

		public string Uid
		{
			get { return _uid; }
			set { _uid = value; }
		}

		public bool Is(ThingType other)
		{
			// Gives false for a null other. Two types that both have a null uid count as equal.
			return !ReferenceEquals(other, null) && _uid == other._uid;
		}

		public bool Is(string other)
		{
			return _uid == other;
		}

		public override bool Equals(object obj)
		{
			return Is(obj as ThingType);
		}

		public override int GetHashCode()
		{
			// The hash matches Equals, so equal uids land in the same dictionary slot.
			return _uid != null ? _uid.GetHashCode() : 0;
		}

		public override string ToString()
		{
			return _uid;
		}

		public static bool operator ==(ThingType a, ThingType b)
		{
			// Null on the left is equal only to null on the right.
			return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Is(b);
		}

		public static bool operator !=(ThingType a, ThingType b)
		{
			return !(a == b);
		}
	}
}
