/*
 * A ScriptableObject asset holding the list of buildable pieces, looked up by Uid.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Construct.Model
{
    [CreateAssetMenu(fileName = "Elements", menuName = "Survival/Elements Database")]
    public class Constructions : ScriptableObject
    {
        [SerializeField]
        private Construction[] _list;
        public Construction[] List => _list;

        /// <summary>
        /// Single throws when no entry, or more than one, has this uid.
        /// </summary>
        public Construction Find(string uid)
        {
            try
            {
                return _list.Single(x => x.Uid == uid);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// False when nothing matches; several matches still throw.
        /// </summary>
        public bool FindSafe(string uid, out Construction construction)
        {
            construction = _list.SingleOrDefault(x => x.Uid == uid);
            return !(construction == null);
        }
    }
}
