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
            transform.DOKill(true);

            var position = transform.localPosition;
            _zStart = position.z;
            transform.localPosition = position;

            transform.DOLocalMoveZ(_zStart + _length, _duration)
                .SetEase(Ease.Linear)
                .SetLoops(9999);
        }
    }
}
