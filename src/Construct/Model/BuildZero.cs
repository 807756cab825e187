// The raft's anchor in the scene: building coordinates are local to its transform.
using UnityEngine;

namespace Construct.Model
{
    public class BuildZero : MonoBehaviour
    {
    }
}
