// A built raft element in the scene, holding the Section it was built from.
using UnityEngine;

namespace Construct.Model
{
    public class ConstructionInstance : MonoBehaviour
    {
        public Section Section { get; private set; }

        public string Uid => Section.Uid;

        public string Element => Section.Element;

        public ConstructionInstance Set(Section section)
        {
            Section = section;
            return this;
        }

        public void Destory()
        {
            Destroy(gameObject);
        }
    }
}
