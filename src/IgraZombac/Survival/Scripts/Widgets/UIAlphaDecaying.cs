using Acme.Helpers;
using DG.Tweening;
using Survival.Widgets.UI.View;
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
    }
}
