/*
 * Turns drag gestures on a UI element into two axis values that are pushed to listeners once per
 * frame. Drag and press events only store the latest PointerEventData. LateUpdate reads its delta,
 * scales it by 0.1 and by the sensitivity, and sends the pair to the callbacks set in Listen, or
 * sends zeros when no event is stored. Ending a drag, StopMove and losing application focus all
 * clear the stored event, so the axes settle at zero.
 */
using System;
using Acme.Interfaces;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Survival.Widgets.UI.Controll
{
    public class UITouchpad : MonoBehaviour, IJoypad, IDragHandler, IEndDragHandler
    {
        private Action<float> _axisX;

        private Action<float> _axisY;

        /// <summary>
        /// Multiplier applied in Notify; it stays 0.3 until OnActivityPresed sets it.
        /// </summary>
        private float _sens = 0.3f;

        private PointerEventData _eventData;

        public Action OnTouch;

        public void Listen(Action<float> x, Action<float> y)
        {
            _axisX = x;
            _axisY = y;
        }

        public void Unlisten()
        {
            _axisX = null;
            _axisY = null;
        }

        public void OnActivityPresed(PointerEventData eventData, float sens)
        {
            OnTouch?.Invoke();
            // Example: a delta.x of 20 with sens 0.3 gives 20 * 0.1 * 0.3 = 0.6 per frame. A null
            // event forces sens to 1, and LateUpdate then sends zeros.
            _sens = eventData != null ? sens : 1f;
            _eventData = eventData;
        }

        void LateUpdate()
        {
            if (_eventData != null)
            {
                Notify(_eventData.delta.x*0.1f, _eventData.delta.y*0.1f);
            }
            else
            {
                Notify(0f, 0f);
            }
        }

        private void Notify(float x, float y)
        {
            _axisX?.Invoke(x*_sens);
            _axisY?.Invoke(y*_sens);
        }

        public void StopMove()
        {
            _eventData = null;
            Notify(0f, 0f);
        }

        public void OnDrag(PointerEventData eventData)
        {
            OnTouch?.Invoke();
            _eventData = eventData;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            _eventData = null;
        }

        void OnApplicationFocus(bool hasFocus)
        {
            if (!hasFocus)
            {
                StopMove();
            }
        }
    }
}
