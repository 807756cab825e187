/*
 * Drives a fill bar that starts hidden, fades in when its value leaves zero and fades out when the
 * value returns to zero.
 */
using System;
using DG.Tweening;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    public class UIProgressBarHideable : MonoBehaviour
    {
        [SerializeField] private CanvasGroup _container;
        [SerializeField] private Image _bar;

        private float _value;

        void Start()
        {
            _container.alpha = 0f;
        }

        public void Set(float value)
        {
            //Damping
            if (Math.Abs(value - _value) < 0.001f)
            {
                // Changes smaller than 0.001 leave both the fill and the fade untouched.
                return;
            }
            
            //Fade away
            if (Math.Abs(value) < 0.001f)
            {
                _container.DOKill();
                UISupport.DoAlpha(_container, 0f, 0.2f);
            }
            else if (Math.Abs(_value) < 0.001f)
            {
                UISupport.DoAlpha(_container, 1f, 0.35f);
            }

            // Example: going from 0 to 0.5 fades in, 0.5 to 0.7 only moves the fill, and 0.7 to 0
            // kills running tweens and fades out.
            _value = value;
            
            _bar.fillAmount = value;
        }
    }
}
