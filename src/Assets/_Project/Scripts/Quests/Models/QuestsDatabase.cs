/*
 * ScriptableObject asset holding the quest definitions that QuestManager looks up by uid.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/QuestsDatabase", fileName = "QuestsDatabase")]
    public class QuestsDatabase : ScriptableObject
    {
        [FormerlySerializedAs("_quests")]
        [SerializeField]
        private Quest[] _quests;

        public Quest[] GetAll()
        {
            return _quests;
        }

        public Quest Get(string uid)
        {
            // Returns null when no quest has the uid; SingleOrDefault throws if two quests share
            // it.
            return _quests.SingleOrDefault(f => f.Uid == uid);
        }
    }
}
