/*
 * Plays clips as one-shots on the required AudioSource and remembers the last clip name; a null
 * clip is ignored and ClipName keeps its old value.
 */
using UnityEngine;

namespace Other
{
    [RequireComponent(typeof(AudioSource))]
    public class AudioPlayer : MonoBehaviour
    {
        private AudioSource _source;

        public string ClipName { get; private set; }

        public bool IsPlay => _source.isPlaying;

        public void Awake()
        {
            _source = GetComponent<AudioSource>();
        }


        public void Play(AudioClip clip)
        {
            if (clip != null)
            {
                ClipName = clip.name;
                _source.PlayOneShot(clip);
            }
        }
    }
}
