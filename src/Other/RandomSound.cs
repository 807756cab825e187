/*
 * From Start onward, plays random clips from _sounds back to back.
 */
using System.Collections;
using UnityEngine;

namespace Other
{
    public class RandomSound : MonoBehaviour
    {
        [SerializeField] private AudioSource _audioSource;
        [SerializeField] private AudioClip[] _sounds;
        private float _nextTime;

        private void Start()
        {
            StartCoroutine(PlaySound());
        }

        private IEnumerator PlaySound()
        {
            while (true)
            {
                // The int overload excludes the upper bound, so the index always falls inside the
                // array.
                var index = Random.Range(0, _sounds.Length);
                _audioSource.PlayOneShot(_sounds[index]);
                // Realtime waiting keeps each gap equal to the clip length whatever Time.timeScale
                // is.
                yield return new WaitForSecondsRealtime(_sounds[index].length);
            }
        }
    }
}
