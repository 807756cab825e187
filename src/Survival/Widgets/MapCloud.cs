/*
 * Moves a cloud linearly along local Z from its start position, over and over, restarting each
 * time the object is enabled.
 */
using DG.Tweening;
using UnityEngine;

namespace Survival.Widgets
{
    public class MapCloud : MonoBehaviour
    {
        [SerializeField] private float _duration;
        private float _zStart;
        [SerializeField] private float _length = 50;

        public void OnEnable()
        {
            // DOKill returns how many tweens it killed. Only when none were running is the current
            // Z saved as the start, so enabling mid-tween resets to the first start, not a shifted
            // one.
            if (transform.DOKill() == 0)
                _zStart = transform.localPosition.z;

            var position = transform.localPosition;
            position.z = _zStart;
            transform.localPosition = position;

            transform.DOLocalMoveZ(_zStart + _length, _duration)
                .SetEase(Ease.Linear)
                .SetLoops(9999);
        }
    }
}
