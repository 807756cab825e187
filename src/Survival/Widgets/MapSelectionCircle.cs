/*
 * Pulses a selection circle on enable: it kills running tweens, sets the scale to _scale, and
 * tweens it to 1 over _duration along the curve, looping 9999 times.
 */
using DG.Tweening;
using UnityEngine;

namespace Survival.Widgets
{
    public class MapSelectionCircle : MonoBehaviour
    {
        [SerializeField] private AnimationCurve _animation;
        [SerializeField] private float _duration;
        [SerializeField] private float _scale = .9f;

        public void OnEnable()
        {
            transform.DOKill();
            transform.localScale = new Vector3(_scale, _scale, _scale);
            transform.DOScale(1, _duration)
                .SetEase(_animation)
                .SetLoops(9999);
        }
    }
}
