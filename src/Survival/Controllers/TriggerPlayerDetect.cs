/*
 * Forwards player presence in this trigger volume to an IPlayerDetect found once, in Start, on the
 * serialized object: true when a Player-tagged collider enters, false when it leaves.
 */
using UnityEngine;

namespace Survival.Controllers {
    public class TriggerPlayerDetect : MonoBehaviour {
        [SerializeField]
        private GameObject _object;

        private IPlayerDetect _detect;

        void Start() {
            _detect = _object.GetComponent<IPlayerDetect>();
        }

        private void OnTriggerEnter(Collider other) {
            if (other.CompareTag("Player")) {
                _detect.PlayerDetect(true);
            }
        }

        private void OnTriggerExit(Collider other) {
            if (other.CompareTag("Player")) {
                _detect.PlayerDetect(false);
            }
        }
    }
}
