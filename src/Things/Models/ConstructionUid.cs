/*
 * A serializable string id with value equality: Equals, Is, == and GetHashCode all go by the
 * wrapped string.
 */
using System;
using UnityEngine;

namespace Things.Models
{
    [Serializable]
    public class ConstructionUid
    {
        [SerializeField]
        private string _uid;

        public ConstructionUid(string value)
        {
            _uid = value;
        }

        public string Uid
        {
            get { return _uid; }
            set { _uid = value; }
        }

        public bool Equals(ConstructionUid other)
        {
            return !ReferenceEquals(other, null) && _uid == other._uid;
        }
        
        public bool Is(ConstructionUid other)
        {
            return !ReferenceEquals(other, null) && _uid == other._uid;
        }

        /// <summary>
        /// Compares with a raw string; a null id equals a null string.
        /// </summary>
        public bool Is(string other)
        {
            return _uid == other;
        }

        public override string ToString()
        {
            return _uid;
        }

        /// <summary>
        /// Two nulls are equal; a null and a non-null are not.
        /// </summary>
        public static bool operator ==(ConstructionUid a, ConstructionUid b)
        {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Is(b);
        }

        public static bool operator !=(ConstructionUid a, ConstructionUid b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            return obj is ConstructionUid && Equals((ConstructionUid) obj);
        }

        /// <summary>
        /// A null id hashes to 0. Changing Uid changes the hash, so an instance must not be
        /// modified while it is a key in a hash-based collection.
        /// </summary>
        public override int GetHashCode()
        {
            return (_uid != null ? _uid.GetHashCode() : 0);
        }
    }
}
