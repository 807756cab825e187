// Base of the descriptions attached to an object: shows the description panel (_target) on the side of the object facing the screen centre.
using System;
using InteractableDescription.Enums;
using UnityEngine;

namespace InteractableDescription.Views
{
    /// <summary>
    /// Show marks the description as visible, caches its RectTransform and the screen centre, turns
    /// _target on, and runs Calculate, which calls Draw and then _onScaled. Subclasses change the
    /// placement by overriding Calculate or Draw. Dispose hides it again.
    /// </summary>
    public abstract class BaseObjectDescription : MonoBehaviour
    {
        [SerializeField] protected RectTransform _target;
        [SerializeField] protected float _gapX;
        [SerializeField] protected float _gapY;
        [SerializeField] protected float _offsetX;
        [SerializeField] protected float _offsetY;
        protected RectTransform _rectTransform;
        /// <summary>
        /// A no-op default lets Calculate call it without a null check.
        /// </summary>
        protected Action _onScaled = () => { };
        protected Vector3 _centerVect, _currentPosition, _currentSide, _leftDown, _leftUp, _rightDown;
        protected Vector3 _vectMin, _vectMax, _vector3Left, _vector3Up;
        protected float _dotRL, _dotRLFull, _dotUD, _dotUDFull;

        public abstract ObjectDescriptionType Type { get; }
        public abstract string Name { get; }
        public bool IsVisible { get; private set; }

        public void Show()
        {
            IsVisible = true;
            _rectTransform = GetComponent<RectTransform>();
            // The screen centre is in pixels and is recomputed on every Show, so it follows
            // resolution changes.
            _centerVect = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            // Unity's boolean test skips a missing or destroyed target, and IsVisible still
            // becomes true.
            if (_target)
            {
                _target.gameObject.SetActive(true);
                Calculate();
            }
        }

        public virtual void Dispose()
        {
            IsVisible = false;
            if (_target)
            {
                _target.gameObject.SetActive(false);
            }
        }

        protected virtual void Calculate()
        {
            Draw();
            _onScaled();
        }

        protected virtual void Draw()
        {
            // The base placement puts the panel exactly at the object's position.
            _target.position = transform.position;
        }
    }
}
