/*
 * Flashes a CanvasGroup that starts hidden and inactive. Each Act raises the alpha and restarts a
 * single DoAlpha tween (built with 0 and 1) that deactivates the object when it completes, so
 * repeated hits stack brightness up to 1.
 */
using Acme.Helpers;
using DG.Tweening;
using UnityEngine;

namespace Survival.Widgets
{
    [RequireComponent(typeof(CanvasGroup))]
    public class UIAlphaDecaying : MonoBehaviour
    {
        private CanvasGroup _widget;

        private Sequence _sequence;

        private void Awake()
        {
            _widget = GetComponent<CanvasGroup>();
            _widget.alpha = 0f;
            gameObject.Deactivate();
        }

        public void Act(float amount)
        {
            _sequence?.Kill();
            gameObject.Activate();
            // Example: alpha 0.4 plus 0.5 gives 0.9, and another 0.5 clamps to 1.
            _widget.alpha = Mathf.Clamp01(_widget.alpha + amount);
            _sequence = DOTween.Sequence().Append(_widget.DoAlpha(0f, 1f)).OnComplete(() => gameObject.Deactivate());
        }
    }
}
